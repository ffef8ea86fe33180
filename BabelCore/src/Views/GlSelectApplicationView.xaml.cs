using System;
using System.CodeDom.Compiler;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class GlSelectApplicationView : ABaseContentPage
{
    private readonly GlSelectApplicationAction action;

    [Inject]
    public GlSelectApplicationView(GlSelectApplicationAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }


    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonMdm;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonPalletisation;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonFilling;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonCheckFilling;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonFillMassProduct;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonReleasePackaging;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonAnalysis;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonPrintContainerTag;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonReprintLabels;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonTollManufacturing;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonOnlineDelivery;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonPicking;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonPickFromWorklist;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonLoadVehicle;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonUnloadCheck;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonSortingArea;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonReturnPlant;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonSortReturnClaims;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonSortMoveFromBlocked;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonSortMoveToStLoc;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonSortChangeEmptyProd;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonRededicateProduct;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonScrapGas;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonReduceContent;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonToBlockedStock;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonToClaimedStock;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonScrapContainer;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonTesting;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonContainerList;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonContainerServices;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonInventory;

    [GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    private Button glSelectApplicationButtonLims;

    protected override void OnAppearing()
    {
        HeaderControl.IsFromGlLogin = false;
        performPending = true;
        base.OnAppearing();
    }

    private async void OnOnlineDeliveryClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnOnlineDeliveryClicked();
    }

    private async void OnOnPickSapDockNumberClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnOnPickSapDockNumberClicked();
    }

    private async void OnPickSelectFromWorklist(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnPickSelectFromWorklist();
    }

    private async void OnLoadVehicleClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnLoadVehicleClicked();
    }

    private async void OnUnLoadVehicleClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnUnLoadVehicleClicked();
    }

    private async void OnMasterDataClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnMasterDataClicked();
    }

    private async void OnPalletScanClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnPalletScanClicked();
    }

    private async void OnFillPrintLabelsClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnFillPrintLabelsClicked();
    }

    private async void OnCheckFillingClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnCheckFillingClicked();
    }

    private async void OnFillInputStationProductClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnFillInputStationProductClicked();
    }

    private async void OnFillCheckFillingsNumberClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnCheckFillingClicked();
    }

    private async void OnFillMassProductClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnFillMassProductClicked();
    }

    private async void OnReleasePkgClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnReleasePkgClicked();
    }

    private async void OnAnalysisClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnAnalysisClicked();
    }

    private async void OnPrintContainerTagClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnPrintContainerTagClicked();
    }

    private async void OnReprintClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnReprintClicked();
    }

    private async void OnTollManufacturingClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnTollManufacturingClicked();
    }

    private async void OnSortingAreaClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnSortingAreaClicked();
    }

    private async void OnReturnPlantClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnReturnPlantClicked();
    }

    private async void OnSortingReturnClaimsClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnSortingReturnClaimsClicked();
    }

    private async void OnSortingMoveFromBlockedClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnSortingMoveFromBlockedClicked();
    }

    private async void OnSortingMoveToStLocClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnSortingMoveToStLocClicked();
    }

    private async void OnSortingChangeEmptyProdClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnSortingChangeEmptyProdClicked();
    }

    private async void OnRededicEnterProductClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnRededicEnterProductClicked();
    }

    private async void OnScrapGasClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnScrapGasClicked();
    }

    private async void OnReduceContentClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnReduceContentClicked();
    }

    private async void OnBlockedStockClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnBlockedStockClicked();
    }

    private async void OnClaimedStockClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnClaimedStockClicked();
    }

    private async void OnScrapConClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnScrapConClicked();
    }

    private async void OnTestingClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnTestingClicked();
    }

    private async void OnCountListClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnCountListClicked();
    }

    private async void OnContServiceClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnContServiceClicked();
    }

    private async void OnInventoryClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnInventoryClicked();
    }

    private async void OnLimsClicked(object sender, EventArgs e)
    {
        await AnimationHelper.AnimateButtonPressBounceAsync((VisualElement)sender);
        action.OnLimsClicked();
    }
}
