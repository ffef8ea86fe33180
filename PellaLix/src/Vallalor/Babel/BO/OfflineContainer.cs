/*
 * Wraps one offline container record and exposes its fields as properties, while the company code,
 * sold-to party and the empty and full Product objects are kept in separate fields beside the
 * record. The full and empty material keys are built from the company code and the matching
 * material number. Material picks one of the two Product objects from the container status. The
 * persistence identifier combines the runtime type name with the barcode.
 */
using System;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Exceptions;

namespace Vallalor.Babel.BO
{
	public class OfflineContainer : APersistentObject
	{

		private SapWas.ZMCT_S_OFFLINE_CONTAINER offlineContainer;
		/// <summary>
		/// These four values are kept outside the wrapped record and start as empty strings or
		/// null.
		/// </summary>
		private string buKrs = String.Empty;
		private string soldToParty = String.Empty;
		private Product matEmpty = null;
		private Product matFull = null;

		/// <summary>
		/// The given record backs every record-based property, so it must not be null, since each
		/// such getter dereferences it.
		/// </summary>
		public OfflineContainer(SapWas.ZMCT_S_OFFLINE_CONTAINER offlineContainer, string bukrs)
		{
			this.offlineContainer = offlineContainer;
			buKrs = bukrs;
		}
		public OfflineContainer()
		{
			// Starts from a fresh record, so BuKrs stays an empty string until it is set.
			offlineContainer = new SapWas.ZMCT_S_OFFLINE_CONTAINER();
		}
		
		public String BuKrs
		{
			get
			{
				return buKrs;
			}
			set
			{
				buKrs = value;
			}
		}
		public String Barcode
		{
			get
			{
				return offlineContainer.BARCODE;
			}
			set
			{
				offlineContainer.BARCODE = value;
			}
		}
		public String BatchNumber
		{
			get
			{
				return offlineContainer.BATCHNUMBER;
			}
			set
			{
				offlineContainer.BATCHNUMBER = value;
			}
		}
		public String BestBeforeDate
		{
			get
			{
				return offlineContainer.BESTBEFOREDATE;
			}
			set
			{
				offlineContainer.BESTBEFOREDATE = value;
			}
		}
		public String LockNumber
		{
			get
			{
				return offlineContainer.LOCKNUMBER;
			}
			set
			{
				offlineContainer.LOCKNUMBER = value;
			}
		}
		public String LockType
		{
			get
			{
				return offlineContainer.LOCKTYPE;
			}
			set
			{
				offlineContainer.LOCKTYPE = value;
			}
		}
		public String MatNrEmpty
		{
			get
			{
				return offlineContainer.MATNR_EMPTY;
			}
			set
			{
				offlineContainer.MATNR_EMPTY = value;
			}
		}
		public string MatNrFull
		{
			get
			{
				return offlineContainer.MATNR_FULL;
			}
			set
			{
				offlineContainer.MATNR_FULL = value;
			}
		}
		
		/// <summary>
		/// Joins company code and full material number with a hash sign, e.g. BuKrs "A" and
		/// MatNrFull "B" give "A#B", and an empty BuKrs gives "#B".
		/// </summary>
		public string MatNrFullOid
		{
			get
			{
				return (this.BuKrs + "#" + this.MatNrFull);
			}
		}
		public string MatNrEmptyOid
		{
			get
			{
				return (this.BuKrs + "#" + this.MatNrEmpty);
			}
		}
		public String Plant
		{
			get
			{
				return offlineContainer.PLANT;
			}
			set
			{
				offlineContainer.PLANT = value;
			}
		}
		public String StorageLoc
		{
			get
			{
				return offlineContainer.STORAGELOC;
			}
			set
			{
				offlineContainer.STORAGELOC = value;
			}
		}
		public virtual String Status
		{
			get
			{
				return offlineContainer.STATUS;
			}
			set
			{
				offlineContainer.STATUS = value;
			}
		}
		public String StockType
		{
			get
			{
				return offlineContainer.STOCKTYPE;
			}
			set
			{
				offlineContainer.STOCKTYPE = value;
			}
		}
		public Product MatEmpty
		{
			get
			{
				return matEmpty;
			}
			set
			{
				matEmpty = value;
			}
		}
		public Product MatFull
		{
			get
			{
				return matFull;
			}
			set
			{
				matFull = value;
			}
		}
		
		public Product Material 
		{
            get
            {
				// Returns MatFull when IsFull holds and MatEmpty otherwise; either may be null if
				// never assigned.
				if (!IsFull)
                {
                    return MatEmpty;
                }
                else
                {
                    return MatFull;
                }
            }
		}
		public bool IsFull
		{
			get
			{
				// Full means a status of exactly "02"; Status must be non-null because Equals is
				// called on it.
				return Status.Equals("02");
			}
		}

		public String ContainerNumb
		{
			get
			{
				return offlineContainer.CONTAINERNUMB;
			}
			set
			{
				offlineContainer.CONTAINERNUMB = value;
			}
		}

		public String SoldToParty
		{
			get { return soldToParty; }
			set { soldToParty = value; }
		}


		public override object GetIdentifier()
		{
			// The runtime type name is the prefix, so a subclass with the same barcode yields a
			// different identifier.
			return (this.GetType().ToString() + "#" + Barcode);
		}
	}
}
