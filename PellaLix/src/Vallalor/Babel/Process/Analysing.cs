/*
 * Holds the working state of one analysis over a batch of containers for a product. Containers sit
 * in two barcode-keyed maps, valid and invalid, and SwitchContainerValidity moves them between
 * these maps one barcode at a time. Callers fill the characteristics list.
 * SetInvalidContainerValues writes mean values from the two maps into characteristics marked as
 * set automatically, while ResetCharacteristicValues clears only the other characteristics.
 * Entered analysis and dew point values are checked against fixed inclusive limits, and the
 * warning dialogs show the same limits. Batch size, description and group filling are derived on
 * each read from the current maps or from the untracked filling records.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Vallalor.Babel.Process
{
    public class Analysing
    {
        private Product product;
        private IDialogService dialog;
        private IBabelResourceManager manager;

        private string fillingStation;
        private string date;
        private string user;
        private string analyseResult;
        private string downgradeProduct;

        private IGoodsMovement goodsMovement;
        private IContainer scannedContainer;

        private string batchNumber = string.Empty;
        /// <summary>
        /// Valid and invalid containers are keyed by barcode. A barcode is expected in at most one
        /// of the two maps, and SwitchContainerValidity relies on this to decide which way to move
        /// it.
        /// </summary>
        private Dictionary<string, IBatchable> validContainer = new Dictionary<string, IBatchable>();
        private Dictionary<string, IBatchable> invalidContainer = new Dictionary<string, IBatchable>();
        private string analysisValue = string.Empty;
        private string dewPoint = string.Empty;
        /// <summary>
        /// When this list has entries, the batch counts as untracked, and BatchSize then sums their
        /// quantities instead of counting containers.
        /// </summary>
        private List<UntrackedFillingInfo> untrackedInfo = new List<UntrackedFillingInfo>();
        private List<AnalysisCharacteristic> analysisCharacteristics = new List<AnalysisCharacteristic>();

        private bool isControlAnalysis;

        /// <summary>
        /// These are inclusive limits for IsValidAnalysisValue and IsValidDewPoint, and the warning
        /// texts show them. They have no setter, so they stay fixed for the life of the object.
        /// </summary>
        private decimal analysisValueLowerLimit = 99.5M;
        private decimal analysisValueUpperLimit = 100.0M;
        private decimal dewPointLowerLimit = -271.0M;
        private decimal dewPointUpperLimit = 0.0M;

        /// <summary>
        /// These fixed values are written as the mean value of automatically set characteristics:
        /// the first for barcodes in the valid map, the second for barcodes in the invalid map.
        /// </summary>
        private readonly string valueContainerOk = "0001";
        private readonly string valueContainerNotOk = "0002";

        private bool qmActive = false;
        private bool packagingRelease = false;

        /// <summary>
        /// These are public code values. No code in this class reads them, and AnalysisResult is a
        /// free string that is not checked against them.
        /// </summary>
        public const string Passed = "01";
        public const string Downgrade = "02";
        public const string ScrapGas = "03";
        public const string ScrapAll = "04";
        public const string ConfOnProductionLevel = "05";
        public const string PackagingRelease = "06";

        public Analysing(Product product, IDialogService dialog, IBabelResourceManager manager)
        {
            this.product = product;
            this.dialog = dialog;
            this.manager = manager;
        }

        #region Properties

        public virtual string BatchNumber
        {
            get { return this.batchNumber; }
            set { batchNumber = value; }
        }

        public virtual Product Product
        {
            get { return this.product; }
        }

        public virtual string ProductDescription
        {
            get
            {
                // The group description is used only when a product group is found and the
                // containers hold more than one distinct product. For example, three containers
                // that all hold one product give the product's own description, even if a group
                // exists.
                ProductGroup group = ProductGroupUtil.Instance.GetProductGroup(this.product);

                if (group != null && IsGroupFilling)
                {
                    return group.GetDescription();
                }
                else
                {
                    return this.product.GetProductDescription().Description;
                }
            }
        }

        public Analysis Analysis
        {
            get { return this.product.Analysis; }
        }

        public string FillingStation
        {
            get { return this.fillingStation; }
            set { fillingStation = value; }
        }

        public string Date
        {
            get { return this.date; }
            set { date = value; }
        }

        public string User
        {
            get { return this.user; }
            set { this.user = value; }
        }

        public virtual string AnalysisResult
        {
            get { return analyseResult; }
            set { analyseResult = value; }
        }

        public string DowngradeProduct
        {
            get { return downgradeProduct; }
            set { downgradeProduct = value; }
        }

        public IGoodsMovement GoodsMovement
        {
            get { return this.goodsMovement; }
            set { this.goodsMovement = value; }
        }

        public virtual IContainer ScannedContainer
        {
            get { return scannedContainer; }
            set { scannedContainer = value; }
        }

        public string AnalysisValue
        {
            get { return analysisValue; }
            set { analysisValue = value; }
        }

        public string DewPoint
        {
            get { return dewPoint; }
            set { dewPoint = value; }
        }

        public virtual List<UntrackedFillingInfo> UntrackedInfo
        {
            get { return this.untrackedInfo; }
        }

        public virtual bool IsUntracked
        {
            get { return this.UntrackedInfo.Count > 0; }
        }

        public string BatchSize
        {
            get
            {
                // Untracked batches report the summed quantity, and tracked batches report a
                // container count. For example, quantities 2.5 and 3 give "5.5", while 3 valid and
                // 1 invalid container give "4". decimal.ToString uses the current culture, so the
                // decimal separator can vary.
                if (this.IsUntracked)
                {
                    decimal sum = 0.0M;
                    foreach (UntrackedFillingInfo info in this.UntrackedInfo)
                    {
                        sum = sum + info.Quantity;
                    }

                    return sum.ToString();
                }
                else
                {
                    return (this.validContainer.Count + this.invalidContainer.Count).ToString();
                }
            }
        }

        public virtual List<AnalysisCharacteristic> AnalysisCharacteristics
        {
            get { return analysisCharacteristics; }
            set { this.analysisCharacteristics = value; }
        }

        public virtual bool IsControlAnalysis
        {
            get { return isControlAnalysis; }
            set { isControlAnalysis = value; }
        }

        /// <summary>
        /// Distinct products are counted across valid and invalid containers together. A single
        /// product that appears among both valid and invalid containers counts as 1.
        /// </summary>
        public Boolean IsGroupFilling
        {
            get { return this.GetNumberOfProducts(this.AllContainer) > 1; }
        }

        public virtual bool QmActive
        {
            get { return qmActive; }
            set { qmActive = value; }
        }

        public virtual bool IsPackagingRelease
        {
            get { return packagingRelease; }
            set { packagingRelease = value; }
        }

        public virtual bool HasAutomaticallySetChars
        {
            get
            {
                // This is true only when the product's analysis type is something other than
                // individual analyses and at least one characteristic is marked as set
                // automatically.
                return !this.product.AnalysisType.Equals(Analysis.IndividualAnalyses) && this.GetIndividualQualitativeChars().Count > 0;
            }
        }

        public ICollection<string> ValidBarcodes
        {
            // Returns the dictionary's live key view, so it reflects later adds, removes and
            // switches without being fetched again.
            get { return validContainer.Keys; }
        }

        public ICollection<string> InvalidBarcodes
        {
            get { return invalidContainer.Keys; }
        }

        public ICollection<IBatchable> ValidContainer
        {
            get { return validContainer.Values; }
        }

        public ICollection<IBatchable> InvalidContainer
        {
            get { return invalidContainer.Values; }
        }

        public virtual ICollection<IBatchable> AllContainer
        {
            get
            {
                // A new list is built on each call, with valid containers first and then invalid
                // ones. Changing the returned list does not touch the two maps.
                List<IBatchable> all = new List<IBatchable>();
                all.AddRange(this.ValidContainer);
                all.AddRange(this.InvalidContainer);
                return all;
            }
        }

        #endregion

        /// <summary>
        /// Clears mean values only for characteristics entered by hand. Automatically set
        /// characteristics keep the values that SetInvalidContainerValues gave them.
        /// </summary>
        public void ResetCharacteristicValues()
        {
            foreach (AnalysisCharacteristic characteristic in this.analysisCharacteristics)
            {
                if (!characteristic.IsSetAutomatically)
                {
                    characteristic.ResetMeanValues();
                }
            }
        }

        /// <summary>
        /// Rebuilds the mean values of each automatically set characteristic from the current maps.
        /// Each one is cleared, then given the OK value for all valid barcodes and the not-OK value
        /// for all invalid ones, with the scanned container's barcode passed along. Call this again
        /// after SwitchContainerValidity so the values match the maps. ScannedContainer must be set
        /// when such a characteristic meets a non-empty map, because its Barcode is read.
        /// </summary>
        public void SetInvalidContainerValues()
        {
            foreach (AnalysisCharacteristic characteristic in analysisCharacteristics)
            {
                if (characteristic.IsSetAutomatically)
                {
                    characteristic.ResetMeanValues();

                    // An empty map is skipped, so with no invalid containers only the OK value is
                    // written.
                    if (this.ValidBarcodes.Count > 0)
                    {
                        characteristic.SetMeanValue(this.valueContainerOk, this.ValidBarcodes, this.scannedContainer.Barcode, false);
                    }

                    if (this.InvalidBarcodes.Count > 0)
                    {
                        characteristic.SetMeanValue(this.valueContainerNotOk, this.InvalidBarcodes, this.scannedContainer.Barcode, false);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the defined dew point value ist within valid limits.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True, if the value is valid.</returns>
        public Boolean IsValidDewPoint(decimal value)
        {
            // Both ends are inclusive: -271.0 and 0.0 pass, and 0.1 fails.
            if (value >= this.dewPointLowerLimit && value <= this.dewPointUpperLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the defined analysis value is within valid limits.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True, if the value is valid.</returns>
        public Boolean IsValidAnalysisValue(decimal value)
        {
            // Both ends are inclusive: 99.5 and 100.0 pass, and 99.4 fails.
            if (value >= this.analysisValueLowerLimit && value <= this.analysisValueUpperLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Queues a warning built from the localized text. The four limits are passed as format
        /// arguments {0} to {3}, in the order analysis lower, analysis upper, dew point lower, dew
        /// point upper.
        /// </summary>
        public void ShowInvalidValue4PassingInfo()
        {
            this.dialog.QueueDialog(IDialogService.DialogType.Warning, null,
                string.Format(this.manager.GetString("ERROR_INVALID_ANALYSIS_VALUES"), this.analysisValueLowerLimit, this.analysisValueUpperLimit, this.dewPointLowerLimit, this.dewPointUpperLimit));
        }

        /// <summary>
        /// Uses the same limits and argument order as ShowInvalidValue4PassingInfo, but a different
        /// resource text.
        /// </summary>
        public void ShowInvalidValue4ScrappingInfo()
        {
            this.dialog.QueueDialog(IDialogService.DialogType.Warning, null,
                string.Format(this.manager.GetString("ERROR_VALID_ANALYSIS_VALUES"), this.analysisValueLowerLimit, this.analysisValueUpperLimit, this.dewPointLowerLimit, this.dewPointUpperLimit));
        }

        /// <summary>
        /// Moves a barcode to the other map, keeps the same container object, and returns true. It
        /// returns false and changes nothing when the barcode is in neither map or in both. The
        /// container is read from the source map before that map's entry is removed.
        /// </summary>
        public bool SwitchContainerValidity(string barcode)
        {
            if (validContainer.ContainsKey(barcode) && !invalidContainer.ContainsKey(barcode))
            {
                this.invalidContainer.Add(barcode, this.validContainer[barcode]);
                this.validContainer.Remove(barcode);
                return true;
            }
            else if (invalidContainer.ContainsKey(barcode) && !validContainer.ContainsKey(barcode))
            {
                this.validContainer.Add(barcode, this.invalidContainer[barcode]);
                this.invalidContainer.Remove(barcode);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A barcode already in the valid map is ignored, and the first container is kept. The
        /// invalid map is not checked, so a barcode that is already invalid can also be added here.
        /// </summary>
        public virtual void AddValidContainer(IBatchable container)
        {
            if (!validContainer.ContainsKey(container.Barcode))
            {
                validContainer.Add(container.Barcode, container);
            }
        }

        /// <summary>
        /// Adds each container in list order through the single-container overload, so duplicates
        /// within the list collapse to the first one.
        /// </summary>
        public virtual void AddValidContainer(List<IBatchable> containers)
        {
            foreach (IBatchable container in containers)
            {
                this.AddValidContainer(container);
            }
        }

        /// <summary>
        /// Checks only the valid map. A barcode in the invalid map stays there, and an unknown
        /// barcode is ignored.
        /// </summary>
        public virtual void RemoveValidContainer(IBatchable container)
        {
            if (validContainer.ContainsKey(container.Barcode))
            {
                validContainer.Remove(container.Barcode);
            }
        }

        public virtual Boolean IsValidContainer(String barcode)
        {
            return this.validContainer.ContainsKey(barcode);
        }

        private List<AnalysisCharacteristic> GetIndividualQualitativeChars()
        {
            List<AnalysisCharacteristic> individualChars = new List<AnalysisCharacteristic>();

            foreach (AnalysisCharacteristic characteristic in this.analysisCharacteristics)
            {
                if (characteristic.IsSetAutomatically)
                {
                    individualChars.Add(characteristic);
                }
            }

            return individualChars;
        }

        /// <summary>
        /// Counts distinct products, using the content product for an IceBin and the full product
        /// for any other container. Distinctness follows List.Contains, that is, Product.Equals. An
        /// empty collection gives 0, so IsGroupFilling is then false.
        /// </summary>
        private int GetNumberOfProducts(ICollection<IBatchable> containers)
        {
            List<Product> products = new List<Product>();

            foreach (IBatchable batchable in containers)
            {

                Product container = batchable as IceBin != null ? ((IceBin)batchable).ContentProduct : batchable.FullProduct;               
               
                if (!products.Contains(container))
                {
                    products.Add(container);
                }
            }

            return products.Count;
        }
    }
}
