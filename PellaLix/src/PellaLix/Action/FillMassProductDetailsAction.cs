/*
 * Shows the details of a mass-product filling held in the session's FillBatch and completes it.
 * Perform loads localized labels, then copies the batch's process order, material, quantity,
 * booking date and storage location into bound properties, recording the full order quantity as
 * the filled quantity. The complete button runs the CompleteFilling workflow on the same batch,
 * then clears it from the session and steps back in navigation history. Failures are shown in a
 * dialog and leave the batch in the session.
 */
using System;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using MvvmHelpers;
using System.Threading.Tasks;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace PellaLix.Action
{
    /// <summary>
    /// View model for the mass-product details step; it uses the plain AAction base rather than the
    /// container one.
    /// </summary>
    public class FillMassProductDetailsAction : AAction
    {
        private string completeButtonText;
        private string fillDate;
        private string fillDateLabelText;
        private string materialDescription;
        private string materialDescriptionLabelText;
        private string materialNumber;

        private string materialNumberLabelText;

        private string processOrder;
        private string processOrderLabelText;
        private string quantity;
        private string quantityLabelText;
        private string storageLocation;
        private string storageLocationLabelText;

        #region Constructor

        [Inject]
        public FillMassProductDetailsAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        #endregion Constructor

        #region Methods

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("MASS_PRODUCT_FILLING");
            NavigationActionText = manager.GetString("FILL_MASS_PRODUCTS_CONFIRM_DETAILS");
            ProcessOrderLabelText = manager.GetString("OBJECT_PROCESS_ORDER");
            MaterialNumberLabelText = manager.GetString("PRODUCTNR");
            MaterialDescriptionLabelText = manager.GetString("PRODUCT");
            QuantityLabelText = manager.GetString("QUANTITY");
            FillDateLabelText = manager.GetString("DATE");
            StorageLocationLabelText = manager.GetString("STORAGE_LOCATION");
            CompleteButtonText = manager.GetString("COMPLETE"); //Completes the mass filling
            InitData();
        }

        /// <summary>
        /// Does nothing without a FillBatch. Any exception inside, such as a null process order,
        /// description or storage location, is swallowed, so every property after the failing line
        /// keeps its previous value.
        /// </summary>
        private void InitData()
        {
            if (session.FillBatch == null)
            {
                return;
            }

            try
            {
                Filling filling = session.FillBatch.GetFilling();
                // The filling's filled quantity becomes the whole order quantity; this write
                // happens before any display property is set, so it stays in place even if a later
                // line throws.
                filling.FilledQuantity = filling.ProcessOrder.OrderQuantity;
                ProcessOrder = StringUtil.CutLeadingZeros(filling.ProcessOrderNumber);
                MaterialNumber = filling.ProcessOrder.MaterialNumber;
                MaterialDescription = session.FillBatch.Product.GetProductDescription().Description;
                Quantity = filling.ProcessOrder.OrderQuantity.ToString() ?? "";
                FillDate = session.FillBatch.BookingDate;
                StorageLocation = session.FillBatch.StorageLocation.MultipleChoiceText;
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// async void click handler; returns without any feedback when the session holds no batch.
        /// </summary>
        public async void CompleteButtonClicked()
        {
            if (session.FillBatch == null)
            {
                return;
            }

            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                try
                {
                    var completeFillingCommand =
                        new CompleteFilling(new CompleteFillingOperation(sessionService), session.FillBatch);
                    // The session batch is cleared and history stepped back only after the
                    // workflow finishes without throwing, so a failed completion can be retried on
                    // the same batch.
                    CreateWorkflowController(completeFillingCommand).Process(false);
                    session.FillBatch = null;
                    navigator.HistoryStepBack();
                }
                catch (ActionAbortedException)
                {
                    // An aborted workflow shows the generic completion error; the dialog is waited
                    // on synchronously inside the spinner task.
                    log.Debug(this, $"FillMassProductDetailsAction - CompleteButtonClicked ActionAbortedException");
                    dialog.QueueDialog(IDialogService.DialogType.Information, null,
                        manager.GetString("ERROR_COMPLETE_FILLING"), null, null, false).GetAwaiter()
                        .GetResult();
                }
                catch (Exception e)
                {
                    // Any other failure is logged and its raw exception message is shown to the
                    // user.
                    log.Error(this, "FillMassProductDetailsAction - CompleteButtonClicked", e);
                    dialog.QueueDialog(IDialogService.DialogType.Information, null, e.Message, null, null, false)
                        .GetAwaiter().GetResult();
                }

                await Task.CompletedTask;
            }, null, 360000);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Setters in this class raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string CompleteButtonText
        {
            get => completeButtonText;
            set
            {
                completeButtonText = value;
                OnPropertyChanged(nameof(CompleteButtonText));
            }
        }


        public string FillDate
        {
            get => fillDate;
            set
            {
                fillDate = value;
                OnPropertyChanged(nameof(FillDate));
            }
        }

        public string FillDateLabelText
        {
            get => fillDateLabelText;
            set
            {
                fillDateLabelText = value;
                OnPropertyChanged(nameof(FillDateLabelText));
            }
        }

        public string MaterialDescription
        {
            get => materialDescription;
            set
            {
                materialDescription = value;
                OnPropertyChanged(nameof(MaterialDescription));
            }
        }


        public string MaterialDescriptionLabelText
        {
            get => materialDescriptionLabelText;
            set
            {
                materialDescriptionLabelText = value;
                OnPropertyChanged(nameof(MaterialDescriptionLabelText));
            }
        }


        public string MaterialNumber
        {
            get => materialNumber;
            set
            {
                materialNumber = value;
                OnPropertyChanged(nameof(MaterialNumber));
            }
        }

        public string MaterialNumberLabelText
        {
            get => materialNumberLabelText;
            set
            {
                materialNumberLabelText = value;
                OnPropertyChanged(nameof(MaterialNumberLabelText));
            }
        }


        public string ProcessOrder
        {
            get => processOrder;
            set
            {
                processOrder = value;
                OnPropertyChanged(nameof(ProcessOrder));
            }
        }


        public string ProcessOrderLabelText
        {
            get => processOrderLabelText;
            set
            {
                processOrderLabelText = value;
                OnPropertyChanged(nameof(ProcessOrderLabelText));
            }
        }

        public string Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }


        public string QuantityLabelText
        {
            get => quantityLabelText;
            set
            {
                quantityLabelText = value;
                OnPropertyChanged(nameof(QuantityLabelText));
            }
        }


        public string StorageLocation
        {
            get => storageLocation;
            set
            {
                storageLocation = value;
                OnPropertyChanged(nameof(StorageLocation));
            }
        }

        public string StorageLocationLabelText
        {
            get => storageLocationLabelText;
            set
            {
                storageLocationLabelText = value;
                OnPropertyChanged(nameof(StorageLocationLabelText));
            }
        }

        #endregion Properties
    }
}
