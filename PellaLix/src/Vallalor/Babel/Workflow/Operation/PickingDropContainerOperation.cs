/*
 * Clears the picking of a deliverable: a shipment drops its picked items, a delivery clears its
 * picking, and any other deliverable type raises NotImplementedException.
 */
using Vallalor.Babel.BO;
using System;

namespace Vallalor.Babel.Workflow.Operation;

//-----------------------------------------------------------
public class PickingDropContainerOperation
{
    //--------------------------------------------
    public void Operate(IDeliverable deliverable)
    {
        if (deliverable is Shipment shipment)
        {
            shipment.ClearPickedItems();
        }
        else if (deliverable is Delivery delivery)
        {
            delivery.ClearPicking();
        }
        else
        {
            throw new NotImplementedException();
        }
    }
}
