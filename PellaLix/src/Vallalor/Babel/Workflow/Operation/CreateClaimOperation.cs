/*
 * Selects or creates a claim under the session's selected delivery for a given number and reason.
 * Empty inputs are rejected. The number must not already be used by any complete delivery of the
 * scanned offline ticket, or by a claim of a delivery other than the selected one. An existing
 * claim of the selected delivery with that number is reused with the new reason; otherwise a new
 * claim copies the selected delivery's header data and becomes the session's selected claim.
 */
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class CreateClaimOperation
    {
        private PellaLix.Session.ISession session = null!;
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;


        public CreateClaimOperation(PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(string number, string reason, string deliveryType)
        {
            if (number.Equals(string.Empty))
            {
                throw new EmptyDeliveryNumberException();
            }
            if (reason.Equals(string.Empty))
            {
                throw new EmptyDeliveryReasonException();
            }

            // This also checks the selected delivery's own number. A number found as a claim under
            // another delivery throws, while one found only under the selected delivery falls
            // through to the reuse path below.
            foreach (BO.Delivery claim in session.ScannedOfflineTicket.CompleteDeliveries)
            {
                if (claim.Number.Equals(number))
                {
                    throw new DeliveryNumberAlreadyExistsException();
                }
                if (claim != session.SelectedDelivery)
                {
                    foreach (BO.Delivery subClaim in claim.Claims)
                    {
                        if (subClaim.Number.Equals(number))
                        {
                            throw new DeliveryNumberAlreadyExistsException();
                        }
                    }
                }
            }

            // Reuse path: only the order reason is updated, and the other fields keep their
            // earlier values.
            foreach (BO.Delivery claim in session.SelectedDelivery.Claims)
            {
                if (claim.Number.Equals(number))
                {
                    claim.OrderReason = reason;
                    session.SelectedClaim = claim;
                    return;
                }
            }

            BO.Delivery newClaim = new BO.Delivery();
            newClaim.Number = number;
            newClaim.DeliveryType = deliveryType;
            // Added to the parent's claims before its fields are filled; it is the same object, so
            // the later assignments still apply.
            session.SelectedDelivery.Claims.Add(newClaim);
            newClaim.BuKrs = session.SelectedDelivery.BuKrs;
            newClaim.DeliveryDate = session.SelectedDelivery.DeliveryDate;
            newClaim.OrderReason = reason;
            newClaim.ShipToCustomer = session.SelectedDelivery.ShipToCustomer;
            newClaim.ShipToParty = session.SelectedDelivery.ShipToParty;
            newClaim.SoldToCustomer = session.SelectedDelivery.SoldToCustomer;
            newClaim.SoldToParty = session.SelectedDelivery.SoldToParty;

            // User is assumed non-null here. Spart is copied only when DELIVER_ON_SPART_LEVEL is
            // inactive.
            if (!session.User!.ParameterActive("DELIVER_ON_SPART_LEVEL"))
            {
                newClaim.Spart = session.SelectedDelivery.Spart;
            }

            newClaim.Status = session.SelectedDelivery.Status;
            newClaim.UpdateFlag = "I";
            newClaim.VkBur = session.SelectedDelivery.VkBur;
            newClaim.VkOrg = session.SelectedDelivery.VkOrg;
            newClaim.VStel = session.SelectedDelivery.VStel;
            newClaim.VtWeg = session.SelectedDelivery.VtWeg;

            // ParentNumber links the claim back to the selected delivery. SapMaxItemNumber and the
            // customer order fields start empty, while the transport data is copied from the
            // parent.
            newClaim.ParentNumber = session.SelectedDelivery.Number;
            newClaim.SapMaxItemNumber = string.Empty;
            newClaim.CustomerOrderDate = string.Empty;
            newClaim.CustomerOrderNumber = string.Empty;
            newClaim.TransportVehicleId = session.SelectedDelivery.TransportVehicleId;
            newClaim.TransportDriverId = session.SelectedDelivery.TransportDriverId;
            newClaim.TransportDriverName = session.SelectedDelivery.TransportDriverName;
            session.SelectedClaim = newClaim;
        }
    }
}
