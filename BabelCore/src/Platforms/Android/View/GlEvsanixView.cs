/*
 * Builds a full-screen barcode scanning page around a GlEvsanixAction, which supplies the capture
 * context, the barcode capture and the viewfinder. The constructor fills an AbsoluteLayout with a
 * DataCaptureView. When the view's handler changes, a barcode overlay is attached. Page appearance
 * and disappearance are passed on to the action's resume and sleep methods.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using Vallalor.Babel.Platforms.Android.Action;
using Vallalor.Babel.Platforms.Android.Channel;
using BabelGlobalEventAggregator;
using BabelGlobalUtil.Util;
using Java.IO;
using Evsanix.DataCapture.Barcode.UI.Overlay;
using Evsanix.DataCapture.Core.UI.Overlay;
using Evsanix.DataCapture.Core.UI.Maui;

using static Android.Text.Layout;

namespace Vallalor.Babel.Platforms.Android.View
{
    public class GlEvsanixView : ContentPage
    {
        private BarcodeCaptureOverlay? overlay;
        private GlEvsanixAction action;
        private DataCaptureView? dataCaptureView;

        public GlEvsanixView(GlEvsanixAction action)
        {
            this.action = action;
            BindingContext = action;
            InitializeView();
        }

        private void InitializeView()
        {
            var absoluteLayout = new AbsoluteLayout();
            dataCaptureView = new DataCaptureView(action.DataCaptureContext);

            // Proportional bounds (0, 0, 1, 1) with the All flags make the view cover the whole
            // layout.
            AbsoluteLayout.SetLayoutBounds(dataCaptureView, new Microsoft.Maui.Graphics.Rect(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(dataCaptureView, Microsoft.Maui.Layouts.AbsoluteLayoutFlags.All);

            absoluteLayout.Children.Add(dataCaptureView);
            this.Content = absoluteLayout;

            // Overlay creation is deferred until the view's handler changes, not done during
            // layout.
            dataCaptureView.HandlerChanged += DataCaptureViewHandlerChanged;
        }

        private void DataCaptureViewHandlerChanged (object? sender, EventArgs e)
        {
            // If the action has no barcode capture yet, no overlay is added on this handler
            // change.
            if (action.BarcodeCapture != null && dataCaptureView != null)
            {                
                overlay = BarcodeCaptureOverlay.Create(action.BarcodeCapture);
                overlay.Viewfinder = action.Viewfinder;

                dataCaptureView.AddOverlay(overlay);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnResumeAsync is not awaited, so the page does not wait for it to finish appearing.
            action.OnResumeAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            action.OnSleep();
        }
    }
}
