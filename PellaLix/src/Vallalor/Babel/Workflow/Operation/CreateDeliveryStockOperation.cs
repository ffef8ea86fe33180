/*
 * Creates a stock delivery of type "03" from a supplying plant to a receiving plant and sets it as
 * the session's selected delivery. The receiving plant number serves directly as the ship-to party
 * and is resolved with an empty division. Lookup errors become ActionAbortedException, while a
 * null customer raises InvalidCustomerNumberException. Storage location data are then loaded, and
 * pallet and tester settings are copied from the matching session plant.
 */
using System;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
	public class CreateDeliveryStockOperation
	{
		private IBabelResourceManager manager;

		private ISession session;

		private IBabelSessionService sessionService;

		public CreateDeliveryStockOperation(IBabelResourceManager manager, ISession session, IBabelSessionService sessionService)
		{
			this.manager = manager;
			this.session = session;
			this.sessionService = sessionService;
		}

		public void Operate(
			string supplyingPlant,
			string receivingPlant,
			string purchOrg,
			string purchGroup,
			bool isEmpties,
			bool confirmStatusChange,
			string vehicleId,
			string driverId,
			string driverName)
		{
			var stock = new Delivery();

			//Hack für SAP
			stock.Number = ".";

			stock.BuKrs = session.User.CompanyCode;

			stock.DeliveryType = "03";
			stock.VStel = supplyingPlant;
			stock.VkOrg = purchOrg;
			stock.EkGrp = purchGroup;

			stock.IsEmptiesStock = isEmpties;
			stock.EmptiesStockConfirmStatusChange = confirmStatusChange;

			stock.TransportVehicleId = vehicleId;
			stock.TransportDriverId = driverId;
			stock.TransportDriverName = driverName;

			// The receiving plant is stored as given, with no customer number format conversion.
			stock.ShipToParty = receivingPlant;

			try
			{
				stock.ShipToCustomer = sessionService.GetCustomer(
					stock.ShipToParty,
					string.Empty,
					stock.DeliveryType);
			}
			catch (InvalidCustomerNumberException)
			{
				throw new ActionAbortedException();
			}
			catch (WasConnectionErrorException)
			{
				throw new ActionAbortedException();
			}

			if (stock.ShipToCustomer == null)
			{
				throw new InvalidCustomerNumberException(manager.GetString("ERROR_NO_SHIP_TO_PARTY"));
			}

			try
			{
				stock.StLocDeterminator = sessionService.GetStLocData(stock);
			}
			catch
			{
				throw new ActionAbortedException();
			}

			// The first plant whose Werks equals receivingPlant is used. When none matches,
			// DePalletSto and GmTestersSto keep their initial values.
			foreach (Plant plant in session.PlantList)
			{
				if (plant.Werks.Equals(receivingPlant))
				{
					stock.DePalletSto = plant.DePalletSto;
					stock.GmTestersSto = plant.GmTesters;
					break;
				}
			}

			// Assigned only after every lookup succeeded, so an abort leaves the previous
			// selection in place.
			this.session.SelectedDelivery = stock;
		}
	}
}
