/*
 * Holds the working state of one offline ticket: the loose deliveries, an optional shipment with
 * its own deliveries, the user, the plant and the container id generator. Most queries run over
 * CompleteDeliveries, a fresh list of the shipment's deliveries followed by the loose ones, so the
 * open-delivery filters and the header text handling see both sources. Setting User or Plant also
 * passes a derived value on, into the session or into Werks.
 */
using System;
using System.Collections.Generic;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO
{
	public class OfflineTicket : ABoObject
	{

		private List<Delivery> deliveries = new List<Delivery>();
		private Shipment shipment = null;
		private string werks = string.Empty;
        private const string offlineTicketNumber = "1";
		/// <summary>
		/// Created with the fixed ticket number; the ContainerIdCreator setter writes that number
		/// into any replacement as well.
		/// </summary>
		private ContainerIdCreator containerIdCreator = new ContainerIdCreator(offlineTicketNumber);
        private User user = null;
        private Plant plant = null;


		


        /// <summary>
        /// A ticket counts as initial until a plant is assigned.
        /// </summary>
        public virtual bool IsInitial
        {
            get
            {
                return this.Plant == null;
            }
        }

        public virtual List<Delivery> Deliveries
        {
            get
            {
                return deliveries;
            }
            set
            {
                deliveries = value;
            }
        }

        public virtual List<Delivery> CompleteDeliveries
        {
            get
            {
                // A new list is built on each call, shipment deliveries first, so adding to or
                // removing from it leaves Deliveries and the shipment untouched.
                List<Delivery> deliveryList = new List<Delivery>();
                if (shipment != null)
                {
                    deliveryList.AddRange(shipment.Deliveries);
                }

                deliveryList.AddRange(Deliveries);

                return deliveryList;
            }
        }

        public virtual bool HasOpenDeliveries
        {
            get
            {
                foreach (Delivery delivery in CompleteDeliveries)
                {
                    if (delivery.IsOpen)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public virtual Shipment Shipment
        {
            get
            {
                return shipment;
            }
            set
            {
                shipment = value;
            }
        }

        public virtual bool HasShipment
        {
            get
            {
                return (shipment != null);
            }
        }

        public virtual string OfflineTicketNumber
        {
            get
            {
                return offlineTicketNumber;
            }
        }

        public virtual User User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
                // Only a non-null user is copied into the session, so clearing the ticket's user
                // leaves the session user as it was.
                if (user != null)
                {
                    session.User = value;
                }
            }
        }

        public virtual Plant Plant
        {
            get
            {
                return plant;
            }
            set
            {
                plant = value;
                // Werks follows a non-null plant; setting the plant to null keeps the previous
                // Werks.
                if (plant != null)
                {
                    Werks = plant.Werks;
                }
            }
        }

		public virtual string Werks
        {
			get
            {
				return werks;
			}
			set
            {
				werks = value;
			}
        }

		
        public ContainerIdCreator ContainerIdCreator
        {
            get
            {
                return containerIdCreator;
            }
            set
            {
                containerIdCreator = value;
                if (containerIdCreator != null)
                {
                    containerIdCreator.OfflineTicketNumber = OfflineTicketNumber;
                }
            }
        }

		public List<DeliveryHeaderTextLine> DeliveryHeaderTextLines
		{
			get
			{
				List<DeliveryHeaderTextLine> lines = new List<DeliveryHeaderTextLine>();

				foreach (Delivery d in CompleteDeliveries)
				{
					lines.AddRange(d.AllHeaderTextLines);
				}

				return lines;
			}
		}

		/// <summary>
		/// Replaces any loose delivery with the same Number rather than adding a duplicate; null is
		/// ignored, and the shipment's deliveries are not checked.
		/// </summary>
		public void AddDelivery(Delivery delivery)
		{
			if (delivery == null)
            {
                return;
            }

			foreach (Delivery existingDelivery in Deliveries)
			{
				if (existingDelivery.Number.Equals(delivery.Number))
				{
					Deliveries.Remove(existingDelivery);
					// Leaving the loop right after Remove is needed, because continuing a foreach
					// over a list changed by Remove throws.
					break;
				}
			}

			Deliveries.Add(delivery);

		}

		/// <summary>
		/// Picks open deliveries that already have work on them: any item with picked or delivered
		/// containers, or an outbound item while the delivery carries a non-empty shipment number.
		/// </summary>
		public virtual List<Delivery> GetOpenDeliveries2Close()
		{
			List<Delivery> retVal = new List<Delivery>();

			foreach (Delivery d in CompleteDeliveries)
			{
				if (d.IsOpen)
				{
					foreach (DeliveryItem item in d.Items)
					{
						if ((item.PickedContainerCount > 0) || (item.DeliveredContainerCount > 0))
						{
							retVal.Add(d);
							// The break keeps a delivery from being added once for each qualifying
							// item.
							break;
						}
						else if (item.IsOutbound)
                        {
                            // ShipmentNumber must be non-null here, since Equals is called on it.
                            if (!d.ShipmentNumber.Equals(string.Empty))
                            {
                                retVal.Add(d);
                                break;
                            }
                        }
					}
				}
			}

			return retVal;
		}

		public virtual List<Delivery> GetOpenDeliveries()
		{
			List<Delivery> retVal = new List<Delivery>();

			foreach (Delivery d in CompleteDeliveries)
			{
				if (d.IsOpen)
				{
					retVal.Add(d);
				}
			}

			return retVal;
		}

		public void InitDeliveryHeaderTexts(List<DeliveryHeaderTextLine> deliveryHeaderTextLines)
		{
			foreach (Delivery d in CompleteDeliveries)
			{
				// Each delivery gets its own DeliveryHeaderText built from the full line list and
				// its number, replacing any previous header text.
				d.HeaderText = new DeliveryHeaderText(deliveryHeaderTextLines, d.Number);
			}
		}
	}
}
