/*
 * Presents an IBatchable container as a checkable row for a fill check list. Barcode and fill
 * counter are passed through from the container, and the other display columns are left empty.
 */
using System;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
	public class CheckFillingItem : ABoObject, IContainerItem
	{
		private IBatchable container;
		private Boolean isChecked;

		public CheckFillingItem(IBatchable container, int fillCounter)
		{
			this.container = container;
        }
		
		public CheckFillingItem(IBatchable container) : this(container, 0) {
		}

		public IBatchable Container {
			get { return container; }
		}

		public string Barcode {
			get { return container.Barcode; }
		}

		public int FillCounter {
			get { return container.FillCounter; }
		}

		public string DisplayedBarcode {
			get { return container.Barcode; }
		}

		public string DisplayedContainerType {
			get { return String.Empty; }
		}

		public string DisplayedMaterialNumber {
			get { return String.Empty; }
		}

		public string DisplayedScannedType {
			get { return String.Empty; }
		}

		public string DisplayedMaterialDescr {
			get { return String.Empty; }
		}

		public string DisplayedReturnPlant {
			get { return String.Empty; }
		}

		/// <summary>
		/// Held only on this item and not written to the container.
		/// </summary>
		public Boolean IsChecked {
			get { return isChecked; }
			set { isChecked = value; }
		}

		public string DisplayedFillCounter {
			// A negative counter, such as the -1 a newly created Bundle starts with, shows as "-";
			// other values print as their number.
			get { return container.FillCounter  < 0 ? "-" : container.FillCounter.ToString(); }
		}
	}
}
