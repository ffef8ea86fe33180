/*
 * Shows a preview of the session's selected delivery. Perform copies the selected delivery and the
 * action's culture into properties that raise change notifications, then passes both to
 * ShowPreviewCallback.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using System.Globalization;

namespace PellaLix.Action
{
    public class DeliveryPreviewAction : AAction
    {
        public Func<Delivery, CultureInfo, Task> ShowPreviewCallback { get; set; }

        private Delivery delivery;
        private CultureInfo cultureInfoAction;

        [Inject]
        public DeliveryPreviewAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        /// <summary>
        /// Being async void, Perform returns to its caller at the first await, before the callback
        /// has finished.
        /// </summary>
        public override async void Perform()
        {
            Delivery = session.SelectedDelivery;
            CultureInfo = cultureInfo;
            await ShowPreviewAsync();
        }
        private async Task ShowPreviewAsync()
        {
            // Nothing is shown when no delivery is selected or no culture is set, and an unset
            // callback is skipped as well.
            if (Delivery == null || CultureInfo == null)
                return;

            if (ShowPreviewCallback != null)
                await ShowPreviewCallback(Delivery, CultureInfo);
        }
        public Delivery Delivery
        {
            get { return delivery; }
            set { delivery = value; OnPropertyChanged(nameof(Delivery)); }
        }
        public CultureInfo CultureInfo
        {
            get { return cultureInfoAction; }
            set { cultureInfoAction = value; OnPropertyChanged(nameof(CultureInfo)); }
        }
    }
}
