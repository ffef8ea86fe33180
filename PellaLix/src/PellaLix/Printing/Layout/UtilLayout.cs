/*
 * Helpers for print layouts. IsMedicalPoland decides from the session plant and the delivery's
 * outbound items whether a delivery falls into a fixed set of cases. GetESignPlantDescription uses
 * that result to choose between two formats for the plant heading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Printing.Printer;
using PellaLix.Session;

namespace PellaLix.Printing.Layout
{
    /// <summary>
    /// ACHTUNG dieser Helper ist nur für das Printing verwendbar mit den Property des Deliveries!
    /// </summary>

    public class UtilLayout
    {
        public static bool IsMedicalPoland(Delivery delivery, ISession session)
        {
            HashSet<string> plantsPL = new HashSet<string>
            {
                "P206", "P010", "P100", "P326", "P560"
            };

            HashSet<string> fertGroups = new HashSet<string>
            {
                "0002", "0381", "0379", "0523"
            };

            bool isPolandPlant = plantsPL.Contains(session.Plant.Werks);
            bool isDeliveryType = delivery.IsCustomerDelivery || delivery.IsReplenishment;

            // The result is true only when all three hold: the plant is in the set, the delivery
            // is a customer or replenishment delivery, and at least one outbound item has LgOrt
            // "0001" and is either a Fert product in one of the listed groups or a Halb product
            // numbered "9003".
            return isPolandPlant && isDeliveryType &&
                   delivery.GetDeliveryItems(DeliveryItemType.Outbound).Any(item =>
                       item.LgOrt == "0001" &&
                       ((item.Product.IsFert && fertGroups.Contains(item.Product.ProductGroup)) ||
                        (item.Product.IsHalb && item.Product.ProductNumber == "9003"))
                   );
        }

        public static string GetESignPlantDescription(Delivery delivery, ISession session)
        {
            if (IsMedicalPoland(delivery, session))
            {
                // Example: with Werks "P206" and Name1 "X", the result is "P206 - X" followed by a
                // second line; in the other case it is "P206 X".
                return session.Plant.Werks + " - " + session.Plant.Name1 + "\nHURTOWNIA FARMACEUTYCZNA";
            }
            else
            {
                return new StringBuilder(session.Plant.Werks).Append(" ").Append(session.Plant.Name1).ToString();
            }
        }
    }
}
