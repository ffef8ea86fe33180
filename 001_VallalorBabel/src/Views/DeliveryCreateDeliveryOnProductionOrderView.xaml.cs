namespace Vallalor.Babel.Views;

public partial class DeliveryCreateDeliveryOnProductionOrderView : ABaseContentPage
{
    
}
