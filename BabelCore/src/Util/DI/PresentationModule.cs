/*
 * Configures the presentation layer's part of an Autofac container. When the module is added to a
 * ContainerBuilder, Autofac calls Load. Load registers the dialog, page-lifecycle and navigation
 * services as one shared instance each, exposed under their interfaces. It then registers every
 * view by its own concrete type, so each resolution creates a fresh view. The module keeps no
 * state of its own, and none of these types is built until the container resolves them.
 */
using Autofac;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Navigation;
using Vallalor.Babel.Navigation.Services;
using Vallalor.Babel.Views;
using Module = Autofac.Module;

namespace Vallalor.Babel.Util.DI;

/// <summary>
/// Autofac module for presentation layer (services and Views)
/// </summary>
public class PresentationModule : Module
{
    /// <summary>
    /// Only records registrations on the builder, so nothing is constructed here. Constructor
    /// dependencies of the registered types are looked up and checked when a type is first
    /// resolved, not when the container is built.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Services
        builder.RegisterType<DialogService>()
            .As<BabelGlobalInterface.Interface.IDialogService>()
            .SingleInstance();

        // SingleInstance yields one object per container, shared by every consumer for the
        // container's lifetime, so any state it holds is seen by all of them. Switching to
        // per-dependency would give each consumer its own separate instance.
        builder.RegisterType<PageLifecycleManager>()
            .As<IPageLifecycleManager>()
            .SingleInstance();

        // The navigator is exposed only under the interface. Code must therefore request
        // INavigator, because As replaces the default self registration and the concrete Navigator
        // type cannot be resolved directly.
        builder.RegisterType<Navigator>()
            .As<BabelGlobalInterface.Interface.INavigator>()
            .SingleInstance();

        // Register Views for view resolution in Navigator
        // Authentication
        builder.RegisterType<GlLoginView>().AsSelf().InstancePerDependency();
        // InstancePerDependency returns a new view object on every resolve, so a reopened screen
        // starts with fresh state. Autofac still tracks disposable instances in the lifetime scope
        // they came from, so views resolved from the root scope stay referenced until the
        // container is disposed.
        builder.RegisterType<GlSelectApplicationView>().AsSelf().InstancePerDependency();

        // Views - Delivery forms
        // 1. EnterDeliveryNumberView
        builder.RegisterType<DeliveryEnterDeliveryNumberView>().AsSelf().InstancePerDependency();
        
        // 2. CreateDeliveryOnCostcenterView
        builder.RegisterType<DeliveryCreateDeliveryOnCostcenterView>().AsSelf().InstancePerDependency();

        // 3. CreateDeliveryView
        builder.RegisterType<DeliveryCreateDeliveryView>().AsSelf().InstancePerDependency();

        // 4. CreateDeliveryStockView
        builder.RegisterType<DeliveryCreateDeliveryStockView>().AsSelf().InstancePerDependency();

        // 5. CreateDeliveryOnProductionOrderView
        builder.RegisterType<DeliveryCreateDeliveryOnProductionOrderView>().AsSelf().InstancePerDependency();
        
        // Views - Pick forms
        builder.RegisterType<PickEnterSapDocNumberView>().AsSelf().InstancePerDependency();
        // Adding a new screen means adding a registration like these. A view registered this way
        // gets its constructor parameters filled from the container, so each of those parameter
        // types must also be registered.
        builder.RegisterType<PickSelectFromWorklistView>().AsSelf().InstancePerDependency();

        // Views - Load forms (1 View)
        builder.RegisterType<LoadEnterSapDocNumberView>().AsSelf().InstancePerDependency();

        // Views - MDM forms
        // MDM Container Management
        builder.RegisterType<MdmSelectContainerTypeView>().AsSelf().InstancePerDependency();
        // The group continues past container management with fill, pallet, toll, sort, return,
        // scrap, test, inventory and LIMS screens. All of them use the same transient, self-only
        // registration.
        builder.RegisterType<PalletScanPalletView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillPrintLabelsView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillInputStationProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillCheckFillingsNumberView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillMassProductEnterProcessOrderView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmScanContainerView>().AsSelf().InstancePerDependency();
        builder.RegisterType<PrintContainerTagView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmDecideSearchOrMdmView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TollEnterPoNumberView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortAreaEnterBookingDateView>().AsSelf().InstancePerDependency();
        builder.RegisterType<ReturnPlantScanContainerView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortReturnClaimFromPlantView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortOutOfBlockedView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortChangeStorageLocationView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortChangeEmptyProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<RededicEnterProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortScanContainersView>().AsSelf().InstancePerDependency();
        builder.RegisterType<ScrapContainerEnterReasonView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TestSelectActionView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TestSelectActionView>().AsSelf().InstancePerDependency();
        builder.RegisterType<ContainerListScanContainerView>().AsSelf().InstancePerDependency();
        builder.RegisterType<ContainerServicesSelectServiceView>().AsSelf().InstancePerDependency();
        builder.RegisterType<InventoryEnterSapDocNumberView>().AsSelf().InstancePerDependency();
        builder.RegisterType<LimsEnterDataView>().AsSelf().InstancePerDependency();
        // The MDM search, data-entry and display screens below follow the same pattern. The three
        // services near the top are the only singletons in this module, so any view needing a
        // shared lifetime must have it changed here.
        builder.RegisterType<MdmSearchContainerView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputCylinderDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputPalletDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputBundleDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputIcebinDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputGenericDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmShowCylinderDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmShowProcessingInfoView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmContainerListView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmArrangeBundleView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmChangeBarcodeView>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmContainerMessagesView>().AsSelf().InstancePerDependency();

        // Views - Delivery Main views (8 Views)
        builder.RegisterType<DeliveryMainView>().AsSelf().InstancePerDependency();
        // Delivery main screens are transient as well, so each resolve produces a separate object.
        // Data that must survive between two visits to the same screen cannot be kept on the view
        // instance.
        builder.RegisterType<DeliveryClaimedContainersView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryDeliverContainersView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryEmptyContainersView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryExtraServicesView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectDeliveryView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectPrintLanguageView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectProductClassView>().AsSelf().InstancePerDependency();
        
        // Views - Authentication, Utility & Offline views
        builder.RegisterType<GlChangePasswdView>().AsSelf().InstancePerDependency();
        // When one of these views asks for a service registered above, it receives that service's
        // single shared instance. Transient dependencies are created anew alongside the view.
        builder.RegisterType<GlEnterQuantityView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillSearchProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillScanBarcodeView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillEnterBatchNumberView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillEnterProcessOrderView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillPalletisingView>().AsSelf().InstancePerDependency();
        builder.RegisterType<UnloadScanContainersView>().AsSelf().InstancePerDependency();

        // Views - Performance & Additional utility views (5 Views)
        builder.RegisterType<DeliveryStartPerformanceDataView>().AsSelf().InstancePerDependency();
        // Performance data views are resolved by concrete type like the rest. A start view and an
        // end view are independent objects, and nothing in these registrations links their
        // instances.
        builder.RegisterType<DeliveryEndPerformanceDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillMassProductDetailsView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryEnterHeaderTextView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TollDisplayPoDetailsView>().AsSelf().InstancePerDependency();
        
        // Views - Additional forms (4 Views)
        builder.RegisterType<TollEnterBatchView>().AsSelf().InstancePerDependency();
        // Registration order in this method does not tie views to one another. Each line is a
        // separate transient registration keyed only by its own class.
        builder.RegisterType<SortPalletisingView>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortAreaScanContainerView>().AsSelf().InstancePerDependency();
        builder.RegisterType<InventoryScanContainerView>().AsSelf().InstancePerDependency();
        
        // Views - Analysis views (3 Views)
        builder.RegisterType<AnalysisNotPassedView>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisDowngradeView>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisEnterValuesQmView>().AsSelf().InstancePerDependency();
        
        // Views - Picking bulk data views (2 Views)
        builder.RegisterType<PickEmptyContainerListView>().AsSelf().InstancePerDependency();
        builder.RegisterType<PickFullContainerListView>().AsSelf().InstancePerDependency();
        
        // Views - Additional selection and input views (2 Views)
        builder.RegisterType<GlSelectProductView>().AsSelf().InstancePerDependency();
        // The offline-sync delivery view has the same per-resolve lifetime as the online screens.
        // Any offline data it works with reaches it through its injected dependencies, not through
        // a shared view instance.
        builder.RegisterType<DeliverySyncOfflineDeliveryView>().AsSelf().InstancePerDependency();
        
        // Views - Toll and Test views (3 Views)
        builder.RegisterType<TollPickingListView>().AsSelf().InstancePerDependency();
        // Test views are registered exactly like production screens, so they are resolvable from
        // any container built with this module.
        builder.RegisterType<TestContainerListView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TestScanContainerView>().AsSelf().InstancePerDependency();
        
        // Views - Analysis views (3 Views)
        builder.RegisterType<AnalysisBatchMainView>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisIndividualMainView>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisSetInvalidContainerView>().AsSelf().InstancePerDependency();
        
        // Views - Container Services views (2 Views)
        builder.RegisterType<ContainerServicesScanContainerView>().AsSelf().InstancePerDependency();
        builder.RegisterType<ContainerServicesIndividualView>().AsSelf().InstancePerDependency();
        
        // Views - Toll views (2 Views)
        builder.RegisterType<TollSelectProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TollPalletisingView>().AsSelf().InstancePerDependency();
        
        // Views - Additional offline/data entry views
        builder.RegisterType<FillIcebinEnterQuantityView>().AsSelf().InstancePerDependency();
        // These data-entry, signature, picture and preview views each get a new instance per
        // resolve. A screen resolved twice in one flow yields two unrelated objects.
        builder.RegisterType<SortEnterSalesOrderItemNoView>().AsSelf().InstancePerDependency();
        builder.RegisterType<LimsScanBarcodeView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryTakeCylinderPictureView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySearchProductView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryESignView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryPreviewView>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryEnterClaimDataView>().AsSelf().InstancePerDependency();
        builder.RegisterType<TollEnterVendorEvaluationView>().AsSelf().InstancePerDependency();
        builder.RegisterType<PalletScanCylindersView>().AsSelf().InstancePerDependency();
        // After the last view, the data-layer DeliverHandlerDependencies type is also registered
        // transient and by its own type only. Each resolve therefore builds a new object, with its
        // constructor arguments taken from this container.
        builder.RegisterType<ProfileValidationTestView>().AsSelf().InstancePerDependency();
        
        // DeliverHandlerDependencies
        builder.RegisterType<PellaLix.Data.Objects.DeliverHandlerDependencies>()
            .AsSelf()
            .InstancePerDependency();
    }
}
