/*
 * Fills blank fields of a container with fixed defaults or values from the shared session, and
 * leaves every non-empty field as it is.
 */
using Vallalor.Babel.Interface;
using System;

namespace Vallalor.Babel.BO.Util
{
    public class ContainerDataAutoCompletion : ABoUtil
    {
        /// <summary>
        /// Fill in any incomplete data on a not-completely-specified IContainer.
        /// </summary>
        public static void Complete(IContainer container)
        {
            // Each check calls Equals on the property, so only an exact empty string counts as
            // missing and a null value throws.
            if (container.StockType.Equals(String.Empty))
            {
                //unrestricted
                container.StockType = "1";
            }

            if (container.StorageLoc.Equals(String.Empty))
            {
                container.StorageLoc = "0001";
            }

            // A blank Plant also overwrites CompanyCode from the session, even when CompanyCode
            // was already set.
            if (container.Plant.Equals(String.Empty))
            {
                container.Plant = session.Plant.Werks;
                container.CompanyCode = session.User.CompanyCode;
            }

            if (container.Status.Equals(String.Empty))
            {
                container.Status = "01";
            }

            if (container.CompanyCode.Equals(String.Empty))
            {
                container.CompanyCode = session.User.CompanyCode;
            }
        }

    }
}
