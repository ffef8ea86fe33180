using System.Collections.Generic;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Base for items that collect scanned containers. A container may be picked once per item;
	/// duplicates are detected with the container's own equality.
	/// </summary>
	public abstract class AItem : APersistentObject, IPickable
	{
		/// <summary>
		/// Contains the picked containers.
		/// </summary>
		protected List<IContainer> pickedContainer = new List<IContainer>();
		
		/// <summary>
		/// Gets a list of scanned container.
		/// </summary>
		public virtual List<IContainer> PickedContainer {
			get {
				return pickedContainer;
			}
		}
		
		/// <summary>
		/// Gets the amount of scanned container.
		/// </summary>
		public virtual int PickedContainerCount {
			get {
				return PickedContainer.Count;
			}
		}
		
		/// <summary>
		/// Adds a container to hold the container list.
		/// </summary>
		/// <param name="container">item to add to list</param>
		public virtual void AddPickedContainer (IContainer container)
		{
			//Container is already scanned
			//Exception
			if (ContainerIsAlreadyPicked(container)) {
				throw new ContainerAlreadyPickedException ();
			}
			pickedContainer.Add (container);
		}
		
		/// <summary>
		/// removes a container from the already scanned container
		/// </summary>
		/// <param name="container">container to remove</param>
		public virtual void RemovePickedContainer (IContainer container)
		{
			pickedContainer.Remove (container);
		}
		
		/// <summary>
		/// Gets the container item wit the given index.
		/// </summary>
		/// <param name="index">container index.</param>
		/// <returns>Container</returns>
		public virtual IContainer GetPickedContainer (int index) {
			// An index at or past the end returns null instead of throwing.
			if (pickedContainer.Count > index) {
				return pickedContainer[index];
			}
			return null;
		}

		/// <summary>
		/// Gets the scanned container of given material number.
		/// </summary>
		/// <param name="matNr">material number of container.</param>
		/// <returns>scanned container list</returns>
		public List<IContainer> GetPickedContainer (string matNr)
		{
			List<IContainer> matNrContainer = new List<IContainer>();
			foreach (IContainer containItem in pickedContainer) {
				// A container matches on its full or its empty material number, depending on its
				// current fill state. matNr must not be null.
				string matNrIter = (containItem.IsFull) ? containItem.MatNrFull : containItem.MatNrEmpty;
				if (matNr.Equals(matNrIter)) {
					matNrContainer.Add(containItem);
				}
			}
			return matNrContainer;
		}
		
		// removes all scanned container
		public virtual void ClearPickedItems () {
			pickedContainer.Clear ();
		}
		
		/// <summary>
		/// Checks whether the container is already within the scanned container list.
		/// </summary>
		/// <param name="container">Container to check.</param>
		/// <returns><c>true</c> if container already within the picked container list, otherwise <c>false</c>.</returns>
		public virtual bool ContainerIsAlreadyPicked(IContainer container) {
			return PickedContainer.Contains(container);
		}

		/// <summary>
		/// Identity is per instance, not per content: two items with equal data get different
		/// identifiers.
		/// </summary>
		private object hashCodeObject = new object();
		public override object GetIdentifier () {
			return hashCodeObject.GetHashCode();
		}
	}
}
