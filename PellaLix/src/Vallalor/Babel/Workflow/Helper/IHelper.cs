using JetBrains.Annotations;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Workflow.Helper
{
    /// <summary>
    /// Helper interface to allow the HelperClass to have direct access to the UI. We cannot do it the other way around since the UI cannot be instantiated from the BO library and do not want to inject it.
    /// </summary>
	public interface IHelper
	{
		/// <summary>
		/// The item being delivered. Marked as possibly null, so callers check it before use, and
		/// null may also be assigned to clear it. JetBrains analysis warns where it is dereferenced
		/// without such a check.
		/// </summary>
		[CanBeNull]
		IDeliverable Deliverable { get; set; }
		/// <summary>
		/// The current container may likewise be null and can be cleared by assigning null. Check
		/// it before reading its members, separately from Deliverable, since each is annotated on
		/// its own.
		/// </summary>
		[CanBeNull]
		IContainer Container { get; set; }

		/// <summary>
		/// Property to access the current pallet 
		/// </summary>
		///<value name="Pallet">Current Pallet</value>
		Pallet Pallet { get; }

		/// <summary>
		/// All containers that we detected to be affected outside the standard user selection process 
		/// </summary>
		List<IContainer> AffectedContainers { get; }

		/// <summary>
		/// Which buttons in which combination to be shonw
		/// </summary>
		byte PalletDialogButtons2Display { get; }

		/// <summary>
		/// Check if a container is needed for adding
		/// </summary>
		Task<bool> ContainerNeeded();

		/// <summary>
		/// trigger the asking the user for a barcode on a container
		/// </summary>
		void AddContainer();

		/// <summary>
		/// adds the container and affected containers based on a mapping
		/// </summary>
		void AddMappedContainer(ContainerItemMapping mapping);


		/// <summary>
		/// checks if extra containers are supported
		/// </summary>
		bool AllowsContainerAsExtraLoad();

		/// <summary>
		/// handles an extra load container
		/// </summary>
		Task AddContainerAsExtraload();

		/// <summary>
		/// shows the dialog that tells the user that no containers are missing and the selection should either be confirmed or more containers should be added
		/// </summary>
		/// <returns>true if all pending containers need to be confirmed</returns>
		Task<bool> ShowNotNeededDialog([CanBeNull] params System.Func<Task>[] actions);

		/// <summary>
		/// used to inform the user that the action cannot be triggered for multiple pallets but only for when one has been selected
		/// </summary>
		/// <param name="actions">the actions that are optional for the user</param>
		Task ShowNotNeededInformation([CanBeNull] params System.Func<Task>[] actions);

		/// <summary>
		/// steers the overall flow for the package to load on the pallet
		/// </summary>
		Task<IWorkflowController> ProcessPallet(IContainerAction action);
	}
}
