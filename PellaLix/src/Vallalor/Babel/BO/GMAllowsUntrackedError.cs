/*
 * Wraps a GmAllowsUntrackedError value and turns it into a localized message for display.
 */
using System.Resources;

namespace Vallalor.Babel.BO {
	public class GMAllowsUntrackedError : ABoObject {
		
		private GmAllowsUntrackedError error= GmAllowsUntrackedError.None;
		
		public GMAllowsUntrackedError(GmAllowsUntrackedError error) {
			this.error= error;
		}

		public bool IsNone {
			get {
				return (this.error == GmAllowsUntrackedError.None);
			}
		}

		public string ErrorText {
			get {
				// GmIncompatibleProduct and UntrackedPending share the GM_INCOMPATIBLE_PRODUCT
				// text; None and any other value give an empty string, so an empty ErrorText alone
				// does not mean IsNone.
				switch (this.error) {
					case GmAllowsUntrackedError.GmIncompatibleProduct:
					case GmAllowsUntrackedError.UntrackedPending:
						return this.manager.GetString("GM_INCOMPATIBLE_PRODUCT");
					
					case GmAllowsUntrackedError.None :
						return string.Empty;
					default:
						return string.Empty;
				}
			}
		}
	}
}
