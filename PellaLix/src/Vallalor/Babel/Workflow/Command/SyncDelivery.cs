/*
 * Command that keeps a Delivery and a DeliveryItemType and forwards both, in that order, to
 * SyncDeliveryOperation.Operate when Execute runs. Repeated calls sync the same delivery again.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SyncDelivery : ICommand
    {
    #region Fields
    #region Private

    private SyncDeliveryOperation operation;
    private Delivery delivery;
        private DeliveryItemType deliveryItemType;

    #endregion
    #endregion

    #region Constructors
    #region Public

    public SyncDelivery(SyncDeliveryOperation operation, Delivery delivery, DeliveryItemType deliveryItemType)
    {
      this.operation = operation;
      this.delivery = delivery;
      this.deliveryItemType = deliveryItemType;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(delivery, deliveryItemType);
    }

    #endregion
    #endregion
  }
}
