/*
 * Registers a fixed list of action classes with an Autofac container so that each one can be
 * resolved by its own concrete type. Autofac runs Load when this module is added to a
 * ContainerBuilder, for example through RegisterModule, and this must happen before the builder is
 * built. Every line uses the same pair of options, AsSelf and InstancePerDependency, so no action
 * is shared between resolves. Each action's constructor parameters are filled by the container, so
 * any services those constructors ask for must be registered somewhere in the same container.
 */
using Autofac;
using PellaLix.Action;

namespace Vallalor.Babel.Util.DI;

/// <summary>
/// Deriving from Autofac's Module lets all of these registrations be added to a builder as a single
/// unit. The class holds no state, and Load is its only member.
/// </summary>
public class BusinessModule : Module
{
    /// <summary>
    /// Load the dependency injection registration
    /// </summary>
    /// <param name="builder">The <see cref="ContainerBuilder"/>.</param>
    protected override void Load(ContainerBuilder builder)
    {
        //general
        builder.RegisterType<GlLoginAction>().AsSelf().InstancePerDependency();
        // AsSelf exposes the type only under its own class. Resolving it through an interface or
        // base class it implements fails unless some other registration provides that service.
        builder.RegisterType<GlSelectApplicationAction>().AsSelf().InstancePerDependency();

        //mdm
        builder.RegisterType<MdmSelectContainerTypeAction>().AsSelf().InstancePerDependency();
        // InstancePerDependency gives every resolve a new object, even within one lifetime scope.
        // Any state an action keeps in its fields stays with that one instance and is not seen by
        // the next resolve.
        builder.RegisterType<MdmDecideSearchOrMdmAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmScanContainerAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmSearchContainerAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputCylinderDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmShowCylinderDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmChangeBarcodeAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputBundleDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputPalletDataAction>().AsSelf().InstancePerDependency();  
        builder.RegisterType<MdmInputIcebinDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmInputGenericDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmArrangeBundleAction>().AsSelf().InstancePerDependency();
       
        // The order of these lines does not change what gets resolved, because each line names a
        // different concrete type apart from one repeated entry further down. The comment headings
        // only group the lines for reading.
        builder.RegisterType<MdmContainerListAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmContainerMessagesAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<MdmShowProcessingInfoAction>().AsSelf().InstancePerDependency();
  
        //Palette Scan
        builder.RegisterType<PalletScanPalletAction>().AsSelf().InstancePerDependency();


        //Filling
        builder.RegisterType<FillInputStationProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillCheckFillingsNumberAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillMassProductEnterProcessOrderAction>().AsSelf().InstancePerDependency();
        // A new action type needs a line of this form before anything can resolve it. If the line
        // is missing, nothing fails at build time; the gap appears only on the first resolve, as a
        // ComponentNotRegisteredException.
        builder.RegisterType<PrintContainerTagAction>().AsSelf().InstancePerDependency();
        
        //Toll
        builder.RegisterType<TollEnterPoNumberAction>().AsSelf().InstancePerDependency();

        //Delivery
        builder.RegisterType<DeliveryEnterDeliveryNumberAction>().AsSelf().InstancePerDependency();
        // If an action implements IDisposable, Autofac tracks each per-dependency instance and
        // disposes it when the lifetime scope it was resolved from ends. Instances resolved from
        // the root container are therefore held until the container itself is disposed.
        builder.RegisterType<DeliveryCreateDeliveryStockAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryCreateDeliveryAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<PickEnterSapDocNumberAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryMainAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<PickSelectFromWorklistAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<LoadEnterSapDocNumberAction>().AsSelf().InstancePerDependency();

        //Sort-Areas
        builder.RegisterType<SortAreaEnterBookingDateAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<ReturnPlantScanContainerAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortReturnClaimFromPlantAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortChangeStorageLocationAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortChangeEmptyProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortOutOfBlockedAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<RededicEnterProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortScanContainersAction>().AsSelf().InstancePerDependency();

        //LIMS
        builder.RegisterType<LimsEnterDataAction>().AsSelf().InstancePerDependency();
        // This registration uses the same shape as all the others, so its lifetime and service
        // mapping match every other action in the list.
        builder.RegisterType<InventoryEnterSapDocNumberAction>().AsSelf().InstancePerDependency();

        //Container Services
        builder.RegisterType<ContainerServicesSelectServiceAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<ContainerListScanContainerAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<TestSelectActionAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<ScrapContainerEnterReasonAction>().AsSelf().InstancePerDependency();

        
        //Delivery
        builder.RegisterType<DeliveryCreateDeliveryOnCostcenterAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryCreateDeliveryOnProductionOrderAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryClaimedContainersAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryDeliverContainersAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryEmptyContainersAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryExtraServicesAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectDeliveryAction>().AsSelf().InstancePerDependency();
        // This is the first registration of DeliveryEnterClaimDataAction; the same type is
        // registered again below with identical options.
        builder.RegisterType<DeliveryEnterClaimDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectPrintLanguageAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectProductClassAction>().AsSelf().InstancePerDependency();
        
        //General
        builder.RegisterType<GlChangePasswdAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<GlEnterQuantityAction>().AsSelf().InstancePerDependency();

        //Filling
        builder.RegisterType<FillSearchProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillScanBarcodeAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillEnterBatchNumberAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillEnterProcessOrderAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillPalletisingAction>().AsSelf().InstancePerDependency();

        //Loading
        builder.RegisterType<UnloadScanContainersAction>().AsSelf().InstancePerDependency();

        // The registrations from here down to the Toll heading sit under no heading of their own,
        // but they resolve exactly as the grouped ones above do.
        builder.RegisterType<DeliveryStartPerformanceDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryEndPerformanceDataAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillMassProductDetailsAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryEnterHeaderTextAction>().AsSelf().InstancePerDependency();


        //Toll

        builder.RegisterType<TollDisplayPoDetailsAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<TollEnterBatchAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortPalletisingAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<SortAreaScanContainerAction>().AsSelf().InstancePerDependency();

        // Because every action is registered as itself, a caller that needs this type asks the
        // container for InventoryScanContainerAction directly, or declares it as a constructor
        // parameter.
        builder.RegisterType<InventoryScanContainerAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisNotPassedAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisDowngradeAction>().AsSelf().InstancePerDependency();      
        builder.RegisterType<AnalysisEnterValuesQmAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<PickEmptyContainerListAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<PickFullContainerListAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<PickSelectProductAction>().AsSelf().InstancePerDependency();
        // Constructor injection needs these registrations too: an action that takes another action
        // as a parameter gets its own fresh instance, because that dependency is also
        // per-dependency.
        builder.RegisterType<DeliverySyncOfflineDeliveryAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<TollPickingListAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<TestContainerListAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<TestScanContainerAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<AnalysisBatchMainAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<AnalysisIndividualMainAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<AnalysisSetInvalidContainerAction>().AsSelf().InstancePerDependency();

        // Registrations under the Container Services heading above and these two lines resolve in
        // the same way, so where a line is placed within Load has no effect.
        builder.RegisterType<ContainerServicesScanContainerAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<ContainerServicesIndividualAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<TollSelectProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<TollPalletisingAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<FillIcebinEnterQuantityAction>().AsSelf().InstancePerDependency();  

        builder.RegisterType<SortEnterSalesOrderItemNoAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<LimsScanBarcodeAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryTakeCylinderPictureAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySelectProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliverySearchProductAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<DeliveryESignAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<DeliveryPreviewAction>().AsSelf().InstancePerDependency();
        // This line registers DeliveryEnterClaimDataAction a second time. For a single resolve
        // Autofac uses the last registration, which has the same options, so the result does not
        // change. Resolving IEnumerable of this type would return two separate instances.
        builder.RegisterType<DeliveryEnterClaimDataAction>().AsSelf().InstancePerDependency();

        builder.RegisterType<TollEnterVendorEvaluationAction>().AsSelf().InstancePerDependency();
        builder.RegisterType<PalletScanCylindersAction>().AsSelf().InstancePerDependency();

        // This last registration follows the same pattern as all the others, with no special
        // lifetime and no extra service mapping.
        builder.RegisterType<ProfileValidationTestAction>().AsSelf().InstancePerDependency();
    }
   
}
