/*
 * Turns a container SearchResult into a ContainerSearchDataItem with numbered fields whose layout
 * depends on the container type. Cylinder fields also depend on which criteria the session's
 * SearchCriterium holds. Other supported types get barcode, customer and a localized product
 * description.
 */
using System;
using System.Globalization;
using Vallalor.Babel;
using Vallalor.Babel.CardView;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.BO.Util
{
    public class SearchResultConverter
    {
        private readonly CultureInfo cultureInfo;
        private readonly ISession session;
        private readonly IBabelSessionService sessionService;

        public SearchResultConverter(ISession session, IBabelSessionService sessionService, Config.ILanguages languages)
        {
            // Falls back to the invariant culture when no actual culture is set. Session and
            // service are required and rejected when null.
            this.cultureInfo = languages.ActualCultureInfo ?? CultureInfo.InvariantCulture;
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.sessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
        }

        /// <summary>
        /// Cylinders get fields 1 to 4 or 1 to 5. Bundle, canister, ice bin and pallet get 1, 2 and
        /// possibly 5. Any other type throws ArgumentOutOfRangeException.
        /// </summary>
        public ContainerSearchDataItem ConvertToStringArray(SearchResult result, ContainerType type)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var item = new ContainerSearchDataItem(result);

            switch (type)
            {
                case ContainerType.Cylinder:
                    AddCylinderFields(item, result);
                    break;

                case ContainerType.Bundle:
                case ContainerType.Canister:
                case ContainerType.IceBin:
                case ContainerType.Pallet:
                    AddCommonFields(item, result);
                    AddProductDescription(item, result.MatNr);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), "Unsupported container type.");
            }

            return item;
        }

        private void AddCommonFields(ContainerSearchDataItem item, SearchResult result)
        {
            // Null or empty values are shown as "--".
            item.AddField("1", string.IsNullOrEmpty(result.Barcode) ? "--" : result.Barcode);
            item.AddField("2", string.IsNullOrEmpty(result.CustomerNumber) ? "--" : result.CustomerNumber);
        }

        private void AddProductDescription(ContainerSearchDataItem item, string matNr)
        {
            var product = sessionService.GetProduct(matNr);
            if (product == null) return;

            // The description is requested in the culture's two-letter language code.
            var productDescription = product.GetProductDescription(this.cultureInfo.TwoLetterISOLanguageName);

            // Field 5 is omitted entirely when the product or its description is missing. A blank
            // description text becomes "--".
            if (productDescription != null)
            {
                item.AddField("5", string.IsNullOrWhiteSpace(productDescription?.Description) ? "--" : productDescription.Description);
            }
        }

        private void AddCylinderFields(ContainerSearchDataItem item, SearchResult result)
        {
            // True only when both the manufacturer cylinder number and the container number
            // criteria are filled. In that case fields 3 and 4 hold water volume and weight, with
            // no identifying number.
            bool isRecharged = !string.IsNullOrEmpty(session.SearchCriterium.ManufCylNumber)
                && !string.IsNullOrEmpty(session.SearchCriterium.ContainerNumb);

            item.AddField("1", result.Barcode);
            item.AddField("2", sessionService.GetManufacturerName(result.ManufacturerId));

            if (isRecharged)
            {
                item.AddField("3", FormatWaterVolume(result));
                item.AddField("4", result.Weight.ToString());
            }
            else
            {
                AddCylinderSpecificFields(item, result);
            }
        }

        private void AddCylinderSpecificFields(ContainerSearchDataItem item, SearchResult result)
        {
            // Field 3 shows the result's manufacturer cylinder number when that criterion is
            // empty, and the container number otherwise.
            if (string.IsNullOrEmpty(session.SearchCriterium.ManufCylNumber))
            {
                item.AddField("3", result.ManufCylNumber);
            }
            else
            {
                item.AddField("3", result.ContainerNumb);
            }

            item.AddField("4", FormatWaterVolume(result));
            item.AddField("5", result.Weight.ToString());
        }

        private string FormatWaterVolume(SearchResult result)
        {
            // Joins capacity and unit with a space, for example 50 and "L" give "50 L".
            return $"{result.WaterCapa} {result.WaterVolUnit}";
        }
    }
}
