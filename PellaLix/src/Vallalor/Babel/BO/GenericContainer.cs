/*
 * Container of generic type whose full or empty state follows its FullProduct when one is set and
 * otherwise falls back to the state stored in the base class.
 */
using System.Resources;
using Vallalor.Babel.BO.Persistence;
using Autofac;
using SapWas;

namespace Vallalor.Babel.BO {
	public class GenericContainer : AContainer {
		public GenericContainer(ZMCT_CONTAINDATA containerData)
		: base(containerData) {}
		
		/// <summary>
		/// Marks new instances as generic; the other constructor leaves the type to the base class.
		/// </summary>
		public GenericContainer()
		: base() {
			this.ContainerType= AContainer.ContainerTypeGeneric;
		}
		
		#region "Intermodal container" bahaviour
		
		public override bool IsEmpty {
			get {
				if (this.FullProduct != null) {
					return this.FullProduct.IsEmpty;
				} else {
					return base.IsEmpty;
				}
			}
			// Writes go to the base state even when FullProduct is set, and in that case reads
			// keep following FullProduct.
			set {
				base.IsEmpty= value;
			}
		}

		public override bool IsFull {
			get {
				if (this.FullProduct != null) {
					return !this.FullProduct.IsEmpty;
				} else {
					return base.IsFull;
				}
			}
			set {
				base.IsFull= value;
			}
		}
		
		#endregion
	}
}
