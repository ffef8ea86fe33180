/*
 * Wraps SAP web service calls made for the current session. Most public methods send their request
 * through WasCall with the session id, then turn the returned SAP structures into business objects
 * such as containers, plants, search results and purchase orders. Return messages are checked
 * after the call: a broken session is passed to BabelSessionServiceUtil.HandleBrokenSession, and
 * other messages are queued to the user through the dialog service. The methods report failure in
 * different ways: some throw, some return an empty list and some return null. GetOnlineContainer
 * also writes the matched barcode back into the shared session, and GetPlant builds on GetPlants.
 */
using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.ServiceModel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel;
using Babel = Vallalor.Babel;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Prism.Events;
using BabelGlobalInterface.Interface;
using System.Text.Json;
using Vallalor.Babel.Config;
using Vallalor.Babel.Util;
using Autofac;
using PellaLix;
using PellaLix.Session.Service;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using IContainer = Vallalor.Babel.BO.IContainer;



namespace PellaLix.Session.Service
{
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
	{
		private readonly ISapGetService sapWasGetService;
		private readonly ISapSetService sapWasSetService;
		private readonly ISapSearchMapService sapWasMapService;
		private readonly ISapUnlockLockService sapWasUnlockLockService;
		private readonly ISapSessionService sapWasSessionService;
		private readonly ILoggingService logger;
		private readonly IDialogService dialogService;
		private readonly IPersistenceConnection persistenceConnection;
		/// <summary>
		/// Shared session state: its SessionId goes with every SAP call here, and
		/// GetOnlineContainer and SearchContainer write back into it.
		/// </summary>
		private readonly ISession session;
		private readonly ISapTransactionService sapTransactionService;
		private readonly INavigator navigator;
		private readonly IBabelResourceManager manager;
		private readonly IBabelConfig babelConfig;
		/// <summary>
		/// The Lazy fields are resolved only on first access through Value, not when this service
		/// is constructed.
		/// </summary>
		private readonly Lazy<IBabelTimer> babelTimer;
		private readonly Lazy<IImageManager> imageManager;
		private readonly Lazy<IImagesBackupManager> imagesBackupManager;
		private readonly Lazy<IESignFactory> eSignFactory;
		private readonly Lazy<IWirelessConnection> wirelessConnection;
		private readonly Lazy<IHardwareType> hardwareType;
		private readonly Lazy<IUIDispatcherService> uIDispatcherService;

		/// <summary>
		/// Any failure ends in InvalidStorageLocationDeterminator, so callers only need to catch
		/// that one type. Connection errors are neither logged nor shown, while other exceptions
		/// are logged and shown to the user first.
		/// </summary>
		public DeliveryStorageLocationDeterminator GetStLocData(Delivery delivery)
		{
			var returns = Array.Empty<SapWas.BAPIRET2>();
			var stLocData = Array.Empty<SapWas.ZMCT_S_STLOC_DATA>();
			try
			{
				// The lambda fills returns and stLocData through the captured ref arguments and
				// hands WasCall an empty message array, so SAP messages are checked below rather
				// than inside WasCall.
				var wasCallResult = this.WasCall("Z_MCT_SOAP_GET_STLOC_DATA", () =>
				{
					this.sapWasGetService.GetStLockData(delivery.DeliveryType, delivery.ShipToParty, delivery.VStel, this.session.SessionId, ref returns, ref stLocData);
					return (0, Array.Empty<SapWas.BAPIRET2>());
				}, false, false, _ => false);

				if (wasCallResult.ExceptionField is not null)
				{
					if (wasCallResult.ExceptionField is not WasConnectionErrorException)
					{
						this.logger.Error(this, "Exception: Z_MCT_SOAP_GET_STLOC_DATA", wasCallResult.ExceptionField, nameof(GetStLocData)); 
						this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, wasCallResult.ExceptionField.Message, null!, null!, false).GetAwaiter().GetResult();
					}
					// Thrown after the dialog has been closed, because GetResult blocks until the
					// queued dialog completes.
					throw new InvalidStorageLocationDeterminator();
				}

				// Any SAP return message counts as failure here, even when HandleBrokenSession has
				// already dealt with the session, in which case no dialog is shown.
				if (returns.Length > 0)
				{
					if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], this.manager), this.session.SessionId, this.logger, this.navigator))
					{
						this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, StringUtil.FormatMessages(returns), null!, null!, false).GetAwaiter().GetResult();
					}
					throw new InvalidStorageLocationDeterminator();
				}

				return new DeliveryStorageLocationDeterminator(delivery.Number, stLocData);
			}
			catch (WasConnectionErrorException)
			{
				throw new InvalidStorageLocationDeterminator();
			}
		}

        /// <summary>
        /// Loads containers for one scan. SAP returns flat tables, and these are joined on MANDT
        /// and CONTAINERID into typed container objects. A container matches when its barcode
        /// equals barcode, or its id equals id or the id SAP returned. returnAllCont chooses
        /// between the matches and every container built. The method throws on connection failure
        /// and on lock or mapping errors. It returns an empty list for messages the user has seen,
        /// and null when a product cannot be resolved.
        /// </summary>
        public List<IContainer> GetOnlineContainer(SapWas.ZMCT_S_CONT_IDENTIFICATION[] ident, string barcode, string id, string aggregationFlag, bool returnAllCont, bool getLastMovement)
		{
			string returnedId = string.Empty;
			var matchingContainers = new List<IContainer>();
			var allContainers = new List<IContainer>();
			var contentCylinders = new List<Cylinder>();
			var bundles = new SapWas.ZMCT_BUNDLEDATA[0];
			var results = new SapWas.ZMCT_S_CHECKRESULT[0];
			var content = new SapWas.ZMCT_S_CONCONTENT_BC[0];
			var container = new SapWas.ZMCT_CONTAINDATA[0];
			var cylinder = new SapWas.ZMCT_CYLINDDATA[0];
			var iceBins = new SapWas.ZMCT_ICEBINDATA[0];
			var pallets = new SapWas.ZMCT_PALLETDATA[0];
			var messages = new SapWas.ZMCT_S_CONT_MSG_SOAP[0];
			var movements = new SapWas.ZMCT_MOVEMENT[0];
			SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];
			this.logger.Debug(this, "Start:GetContainers - Barcode: " + barcode + " , ID " + id);
			var wasCallResult = this.WasCall("Z_MCT_SOAP_GET_CONTAINERS", () =>
			{
				// Flags are passed as "X" for true and an empty string for false. Every output
				// table comes back through the captured ref variables.
				return (
					this.sapWasGetService.GetContainers(aggregationFlag, (getLastMovement ? "X" : string.Empty), this.session.SessionId, ref bundles, ref results, ref content, ref container, ref ident, ref cylinder, ref iceBins, ref messages, ref movements, ref pallets, ref returns),
					Array.Empty<SapWas.BAPIRET2>()
				);
			}, false, false, null);

			try
			{
				if (!wasCallResult.Success)
				{
					if (wasCallResult.ExceptionField is not null)
					{
						this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, wasCallResult.ExceptionField.Message, null!, null!, false).GetAwaiter().GetResult();
					}
					throw new WasConnectionErrorException();
				}

				// The id SAP hands back becomes a third match key next to barcode and id.
				returnedId = wasCallResult.Value ?? string.Empty;
			}
			catch (WasConnectionErrorException)
			{
				// Rethrown unchanged, so a connection error reaches the caller after the dialog.
				throw;
			}

			if (returns.Length > 0)
			{
				// When HandleBrokenSession returns false, the messages are shown and an empty list
				// is returned. When it returns true, the first message is classified below.
				if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], this.manager), this.session.SessionId, this.logger, this.navigator))
				{
					this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, StringUtil.FormatMessages(returns), null!, null!, false).GetAwaiter().GetResult();
					return matchingContainers;
				}

				ReturnParam returnParam = new ReturnParam(returns[0], this.manager);
				if (returnParam.IsInfo)
				{
					if (this.session.User.ParameterActive("SHOW_CONTAINER_INFOS"))
					{
						// This dialog is not awaited, so processing goes on and containers are
						// still built for an info message.
						this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, returnParam.Message, null!, null!, false);
					}
				}
				else
				{
					if (returnParam.HasError(ErrorType.ContainerLocked, "ZMCT_MESSAGE"))
					{
						throw new Vallalor.Babel.Workflow.Operation.Exceptions.ContainerLockedException(returnParam.Message);
					}

					// Any of the five legacy mapping error types raises LegacyMappingException
					// with all return messages. Any other non-info message means no container was
					// found.
					if (returnParam.HasError(ErrorType.LegacyMappingBC, "ZMCT_MESSAGE") || returnParam.HasError(ErrorType.LegacyMappingID, "ZMCT_MESSAGE") || returnParam.HasError(ErrorType.LegacyMappingManufData, "ZMCT_MESSAGE") || returnParam.HasError(ErrorType.LegacyMappingCustomer, "ZMCT_MESSAGE") || returnParam.HasError(ErrorType.LegacyMappingProduct, "ZMCT_MESSAGE"))
					{
						throw new Vallalor.Babel.Workflow.Operation.Exceptions.LegacyMappingException(returns);
					}
					else
					{
						throw new Vallalor.Babel.Workflow.Operation.Exceptions.NoContainerFoundException();
					}
				}
			}

			try
			{
				// Starts with every container row. Each typed pass below removes the rows it
				// claims, and whatever remains becomes a GenericContainer.
				var unassignedContainers = new List<SapWas.ZMCT_CONTAINDATA>();
				foreach (var containData in container)
				{
					unassignedContainers.Add(containData);
				}

				this.logger.Debug(this, "Start: Init Container - Barcode: " + barcode + ", ID: " + id);
				foreach (var cylinderData in cylinder)
				{
					foreach (var containData in container)
					{
						// Only the first container row with the same MANDT and CONTAINERID is used
						// for each cylinder row, because of the break at the end of this block.
						if (cylinderData.MANDT.Equals(containData.MANDT) && cylinderData.CONTAINERID.Equals(containData.CONTAINERID))
						{
							Cylinder newCylinder = new Cylinder(cylinderData, containData);
							unassignedContainers.Remove(containData);
							if (newCylinder.Barcode.Equals(barcode) || newCylinder.ContainerId.Equals(id) || newCylinder.ContainerId.Equals(returnedId))
							{
								matchingContainers.Add(newCylinder);
								if (!newCylinder.Barcode.Equals(this.session.Barcode))
								{
									// When several containers match, the session keeps the barcode
									// of the last one matched. Cylinders are matched first, then
									// bundles, ice bins, pallets and generic containers.
									this.session.Barcode = newCylinder.Barcode;
								}
							}

							allContainers.Add(newCylinder);
							logger.Debug(this, $"Cylinder {newCylinder.Barcode} found");
							foreach (var contentEntry in content)
							{
								// Remembers cylinders that appear as BARCODE_SUB in a content row,
								// so the bundle and pallet passes can attach them to their parent.
								if (contentEntry.BARCODE_SUB.Equals(newCylinder.Barcode))
								{
									contentCylinders.Add(newCylinder);
									break;
								}
							}

							foreach (var checkResult in results)
							{
								if (checkResult.CONTAINERID.Equals(newCylinder.ContainerId))
								{
									// Only the first check result whose CONTAINERID matches is
									// attached. The same rule holds for every container type
									// below.
									newCylinder.CheckResult = new CheckResult(checkResult);
									break;
								}
							}
							break;
						}
					}
				}

				foreach (var bundleData in bundles)
				{
					foreach (var containData in container)
					{
						if (bundleData.MANDT.Equals(containData.MANDT) && bundleData.CONTAINERID.Equals(containData.CONTAINERID))
						{
							Bundle bundle = new Bundle(bundleData, containData);
							unassignedContainers.Remove(containData);
							if (bundle.Barcode.Equals(barcode) || bundle.ContainerId.Equals(id) || bundle.ContainerId.Equals(returnedId))
							{
								matchingContainers.Add(bundle);
								if (!bundle.Barcode.Equals(this.session.Barcode))
								{
									this.session.Barcode = bundle.Barcode;
								}
							}

							allContainers.Add(bundle);
							logger.Debug(this, $"Bundle {bundle.Barcode} found");
							foreach (var contentCylinder in contentCylinders)
							{
								foreach (var contentEntry in content)
								{
									// Only the first content row for each cylinder is looked at.
									// If its BARCODE_SUPER names another container, the cylinder
									// is skipped for this bundle.
									if (contentEntry.BARCODE_SUB.Equals(contentCylinder.Barcode))
									{
										if (!contentEntry.BARCODE_SUPER.Equals(bundle.Barcode))
										{
											break;
										}
										logger.Debug(this, $"Cylinder {contentCylinder.Barcode} found on bundle {bundle.Barcode}");
										bundle.Cylinder.Add(contentCylinder);
										contentCylinder.Bundle = bundle;
										if (!contentCylinder.Barcode.Equals(barcode) && !contentCylinder.ContainerId.Equals(id))
										{
											break;
										}
										// A bundle also matches when one of its cylinders matches
										// barcode or id. The returned id is not checked here, and
										// the session barcode is left as it is.
										matchingContainers.Add(bundle);
										break;
									}
								}
							}

							foreach (var checkResult in results)
							{
								if (checkResult.CONTAINERID.Equals(bundle.ContainerId))
								{
									bundle.CheckResult = new CheckResult(checkResult);
									break;
								}
							}

							// Reset after the cylinders and check result have been assigned, so
							// loading from SAP does not count as a change.
							bundle.PropertyChanged = false;
							break;
						}
					}
				}

				foreach (var iceBinData in iceBins)
				{
					foreach (var containData in container)
					{
						if (iceBinData.MANDT.Equals(containData.MANDT) && iceBinData.CONTAINERID.Equals(containData.CONTAINERID))
						{
							IceBin iceBin = new IceBin(iceBinData, containData);
							unassignedContainers.Remove(containData);
							if (iceBin.Barcode.Equals(barcode) || iceBin.ContainerId.Equals(id) || iceBin.ContainerId.Equals(returnedId))
							{
								matchingContainers.Add(iceBin);
								if (!iceBin.Barcode.Equals(this.session.Barcode))
								{
									this.session.Barcode = iceBin.Barcode;
								}
							}

							allContainers.Add(iceBin);
							logger.Debug(this, $"Icebin {iceBin.Barcode} found");
							foreach (var checkResult in results)
							{
								if (checkResult.CONTAINERID.Equals(iceBin.ContainerId))
								{
									iceBin.CheckResult = new CheckResult(checkResult);
									break;
								}
							}
							break;
						}
					}
				}

				foreach (var palletData in pallets)
				{
					foreach (var containData in container)
					{
						if (palletData.MANDT.Equals(containData.MANDT) && palletData.CONTAINERID.Equals(containData.CONTAINERID))
						{
							Pallet pallet = new Pallet(palletData, containData);
							unassignedContainers.Remove(containData);
							if (pallet.Barcode.Equals(barcode) || pallet.ContainerId.Equals(id) || pallet.ContainerId.Equals(returnedId))
							{
								matchingContainers.Add(pallet);
								if (!pallet.Barcode.Equals(this.session.Barcode))
								{
									this.session.Barcode = pallet.Barcode;
								}
							}
							allContainers.Add(pallet);

							foreach (var checkResult in results)
							{
								if (checkResult.CONTAINERID.Equals(pallet.ContainerId))
								{
									pallet.CheckResult = new CheckResult(checkResult);
									break;
								}
							}
							logger.Debug(this, $"Pallet {pallet.Barcode} found");
							// Links cylinders to the pallet as the bundle pass does, but a
							// matching cylinder does not make the pallet a match.
							foreach (var contentCylinder in contentCylinders)
							{
								foreach (var contentEntry in content)
								{
									if (contentEntry.BARCODE_SUB.Equals(contentCylinder.Barcode))
									{
										if (!contentEntry.BARCODE_SUPER.Equals(pallet.Barcode))
										{
											break;
										}
										logger.Debug(this, $"Cylinder {contentCylinder.Barcode} found on pallet {pallet.Barcode}");
										pallet.Cylinder.Add(contentCylinder);
										contentCylinder.Pallet = pallet;
										break;
									}
								}
							}
							break;
						}
					}
				}

				foreach (var containData in unassignedContainers)
				{
					GenericContainer genericContainer = new GenericContainer(containData);
					if (genericContainer.Barcode.Equals(barcode) || genericContainer.ContainerId.Equals(id) || genericContainer.ContainerId.Equals(returnedId))
					{
						matchingContainers.Add(genericContainer);
						if (!genericContainer.Barcode.Equals(this.session.Barcode))
						{
							this.session.Barcode = genericContainer.Barcode;
						}
					}

					allContainers.Add(genericContainer);
					foreach (var checkResult in results)
					{
						if (checkResult.CONTAINERID.Equals(genericContainer.ContainerId))
						{
							genericContainer.CheckResult = new CheckResult(checkResult);
							break;
						}
					}
				}

				// Each message goes to the first container with the same id. Messages for unknown
				// containers are dropped.
				foreach (var messageData in messages)
				{
					ContainerMessage containerMessage = new ContainerMessage(messageData);
					foreach (var target in allContainers)
					{
						if (target.ContainerId.Equals(containerMessage.ContainerId))
						{
							target.AddMessage(containerMessage);
							break;
						}
					}
				}

				foreach (var movementData in movements)
				{
					ContainerMovement lastMovement = new ContainerMovement(movementData);
					foreach (var target in allContainers)
					{
						// If SAP sends several movements for one container, the last one in the
						// array is kept.
						if (target.ContainerId.Equals(movementData.CONTAINERID))
						{
							target.LastMovement = lastMovement;
							break;
						}
					}
				}
				this.logger.Debug(this, $"End:    Init Container - Barcode: {barcode}, ID: {id}");
			}
			catch (Exception exc)
			{
				this.logger.Error(this, "Exception: InitContainer", exc);
			}
			try
			{
				// Runs on every container built, not only the matches, even when returnAllCont is
				// false.
				BabelSessionServiceUtil.InitProducts(allContainers, this.session, persistenceConnection, logger);
			}
			catch (Babel.Exceptions.ProductNotFoundException ex)
			{
				this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, string.Format(this.manager.GetString("ERROR_NO_PRODUCT_FOR_CONTAINER"), ex.MatNr, ex.Barcode), null!, null!, false).GetAwaiter().GetResult();
				// A missing product gives null rather than an empty list, after the user has
				// closed the dialog.
				return null!;
			}

			this.logger.Debug(this, $"End:   GetContainers - Barcode: {barcode}, ID: {id}, Returned: {(returnAllCont ? allContainers.Count : matchingContainers.Count)} containers");
			if (!returnAllCont)
			{
				return matchingContainers;
			}
			return allContainers;
		}

		/// <summary>
		/// Returns null when the call fails or the connection drops. It returns an empty list,
		/// after a blocking dialog, when SAP finds nothing.
		/// </summary>
		public List<SearchResult> SearchContainer(string containerNumb, string manufCylNumber, string type)
        {
            try
            {
                var wasCallResult = this.WasCall("Z_MCT_SOAP_SEARCH_CONTAINERS", () =>
                {
                    SapWas.ZMCT_S_SEARCH_RESULT[] searchResults = Array.Empty<SapWas.ZMCT_S_SEARCH_RESULT>();
                    SapWas.BAPIRET2[] returns = Array.Empty<SapWas.BAPIRET2>();
                    this.sapWasMapService.SearchContainer(containerNumb, type, manufCylNumber, this.session.SessionId, ref returns, ref searchResults);
                    return (searchResults, returns);
                }, isFailure: _ => false, successIfExceptionOccurs: true);

                if (!wasCallResult.Success)
                {
                    return null!;
                }

                // The criteria are stored in the session only after a successful call, and before
                // the results are checked, so they are kept even when the result is empty.
                this.session.SearchCriterium = new SearchCriterium(containerNumb, manufCylNumber);

                var list = new List<SearchResult>();
                foreach (var searchResult in wasCallResult.Value ?? [])
                {
                    list.Add(new SearchResult(searchResult));
                }

                if (list.Count == 0)
                {
                    this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, this.manager.GetString("ERROR_NO_SEARCH_RESULT"), null!, null!, false).GetAwaiter().GetResult();
                }

                return list;
            }
            catch (WasConnectionErrorException)
            {
                return null!;
            }
        }
        
        /// <summary>
        /// Works the same way as SearchContainer: null on failure or a dropped connection,
        /// otherwise a list that may be empty. No dialog is shown for an empty result, and the
        /// session is not changed.
        /// </summary>
        public List<CustomerContact> SearchCustomer(string searchTerm, string partnerFunction)
        {
            try
            {
                var wasCallResult = this.WasCall("Z_MCT_SOAP_SEARCH_CUSTOMER", () =>
                {
                    SapWas.ZMCT_S_CUSTOMER_CONTACT[] contacts = Array.Empty<SapWas.ZMCT_S_CUSTOMER_CONTACT>();
                    SapWas.BAPIRET2[] returns = Array.Empty<SapWas.BAPIRET2>();
                    this.sapWasMapService.SearchCustomers(searchTerm, partnerFunction, this.session.SessionId, ref contacts, ref returns);
                    return (contacts, returns);
                }, isFailure: _ => false, successIfExceptionOccurs: true);

                if (!wasCallResult.Success)
                {
                    return null!;
                }
                var list = new List<CustomerContact>();
                foreach (var contact in wasCallResult.Value ?? [])
                {
                    list.Add(new CustomerContact(contact));
                }
                return list;
            }
            catch (WasConnectionErrorException)
            {
                return null!;
            }
        }

        /// <summary>
        /// Unlike the search methods, this returns an empty list, not null, on failure or a dropped
        /// connection. Storage locations are read only when readStorageLocations is set.
        /// </summary>
        public List<Plant> GetPlants(string id, bool readStorageLocations)
		{
			var list = new List<Plant>();
			try
			{
				var wasCallResult = this.WasCall("Z_MCT_SOAP_GET_PLANT", () =>
				{
					SapWas.ZMCT_S_PLANTDATA[] values = new SapWas.ZMCT_S_PLANTDATA[0];
					SapWas.ZMCT_S_STORAGE_LOCATION[] storageLocations = new SapWas.ZMCT_S_STORAGE_LOCATION[0];
					SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];
					this.sapWasGetService.GetPlant(id, readStorageLocations ? "X" : string.Empty, this.session.SessionId, ref values, ref returns, ref storageLocations);
					var plants = new List<Plant>();
					foreach (var plantData in values)
					{
						var plant = new Plant(plantData);
						// Storage locations are assigned by WERKS, so each plant receives every
						// location row with its own plant key. Rows that match no plant are
						// dropped.
						foreach (var storageLocationData in storageLocations)
						{
							if (storageLocationData.WERKS.Equals(plant.Werks))
							{
								plant.StorageLocations.Add(new StorageLocation(storageLocationData));
							}
						}
						plants.Add(plant);
					}
					return (plants, returns);
				}, true, true);
				if (!wasCallResult.Success)
				{
					return list;
				}

				return wasCallResult.Value ?? list;
			}
			catch (WasConnectionErrorException)
			{
				return list;
			}
		}

		/// <summary>
		/// id must not be null, because Equals is called on it. An empty id returns null without
		/// calling SAP. Otherwise the first plant found is returned, with its storage locations.
		/// </summary>
		public Plant GetPlant(string id)
		{
			if (id.Equals(string.Empty))
			{
				return null!;
			}
			var plants = GetPlants(id, true);
			if (plants.Count > 0)
			{
				return plants[0];
			}
			return null!;
		}

		/// <summary>
		/// Returns null when the call fails, the connection drops, or any item belongs to a plant
		/// other than the session plant. Items whose product cannot be found are left out of the
		/// order.
		/// </summary>
		public PurchaseOrder GetPurchaseOrder(string number, string date)
		{
			SapWas.ZMCT_S_PO_HEADER header;
			SapWas.ZMCT_S_PO_ITEM[] poItems = new SapWas.ZMCT_S_PO_ITEM[0];
			SapWas.BAPIRET2[] rets = new SapWas.BAPIRET2[0];
			var list = new List<string>();
			try
			{
				var wasCallResult = this.WasCall("Z_MCT_SOAP_GET_PURCHASE_ORDER", () =>
				{
					// The lambda sets header and fills poItems through the captured variables. The
					// header is then read back from the call result below.
					header = this.sapWasGetService.GetPurchaseOprder(number, session.SessionId, ref poItems, ref rets);
					return (header, rets);
				}, true, true);
				if (!wasCallResult.Success)
				{
					return null!;
				}
				header = wasCallResult.Value;
			}
			catch (WasConnectionErrorException)
			{
				return null!;
			}
			var purchaseOrder = new PurchaseOrder(header);
			for (int i = 0; i < poItems.Length; i++)
			{
				// Stops at the first item from another plant and throws away the whole order after
				// a blocking dialog. Items processed before it are discarded too.
				if (!poItems[i].WERKS.Equals(this.session.Plant.Werks))
				{
					this.dialogService.QueueDialog(IDialogService.DialogType.OK, null!, string.Format(this.manager.GetString("ERROR_PO_NOT_VALID_FOR_PLANT"), purchaseOrder.Number, session.Plant.Werks, poItems[i].WERKS), null!, null!, false).GetAwaiter().GetResult();
					return null!;
				}
				var purchaseOrderItem = new PurchaseOrderItem(poItems[i], purchaseOrder);
				purchaseOrderItem.Product = GetProduct(purchaseOrderItem.MatNr);
				if (purchaseOrderItem.Product is not null)
				{
					if (purchaseOrderItem.Product.IsSplitValuation)
					{
						// Split-valuated products get this fixed charge value. Other items keep
						// the charge they got from the SAP item.
						purchaseOrderItem.Charge = "FREMD_FERT";
					}

					purchaseOrder.Items.Add(purchaseOrderItem);
				}
				else if (!list.Contains(purchaseOrderItem.MatNr))
				{
					// Collects each material number without a product only once. For example,
					// three unresolved items that share one material produce one entry.
					list.Add(purchaseOrderItem.MatNr);
				}
			}

			purchaseOrder.Date = date;
			// Unprocessable materials are reported only when the user has this parameter active.
			// The order is still returned, without those items.
			if (this.session.User.ParameterActive("ALERT_ITEM_MATERIAL_ERROR") && list.Count > 0)
			{
				Dictionary<string, Product> hardware = GetHardware(list);
				BabelSessionServiceUtil.DisplayUnprocessableMaterials(list, hardware, this.dialogService).GetAwaiter().GetResult();
			}

			return purchaseOrder;
		}
	}
}
