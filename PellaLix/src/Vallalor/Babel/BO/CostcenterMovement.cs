/*
 * A goods movement that posts containers and untracked goods against one cost center under one
 * movement number. Add and AddUntracked first look for an existing item with this movement number
 * that accepts the input, and merge the input into it. Otherwise they create an item numbered by
 * GetNextItemNumber, let PopulateNewItem fill plant, stock type, storage location, movement number
 * and cost center, and append it to Items. Two instances are equal when their numbers match.
 */
using System;
using Vallalor.Babel.Util;
using BabelGlobalUtil;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.BO
{
	public class CostcenterMovement : AGoodsMovement
	{
		//===============================================================
		//####################################
		//####################################
		// fields
		//####################################
		//####################################
		private String costcenter;
		private String number;
		
		//===============================================================
		//####################################
		//####################################
		// constructors
		//####################################
		//####################################
		public CostcenterMovement(String number, String costcenter)
		{
			this.costcenter = costcenter;
			this.number = number;
		}
	
		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		protected override void PopulateNewItem(GMItem item)
		{
			// Plant comes from the current session; stock type and storage location are the same
			// fixed values for every item of this movement.
			item.Plant = session.Plant.Werks;
			item.StockType = "1";
			item.StorageLocation = "0001";
			// Setting MoveType to Number lets later calls to Add and AddUntracked find and reuse
			// this item.
			item.MoveType = Number;
			item.CostCenter = costcenter;
		}

		public override GmAllowsError AllowsContainer(IContainer container)
		{
			// no checks are currently known
			return GmAllowsError.None;
		}
		
		
		//===============================================================
		//####################################
		//####################################
		// properties
		//####################################
		//####################################
		public override String Number
		{
		    get { return number; }
			set { number = value; }
		}

		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public override void Add(IContainer container)
		{
			bool addedToExistent = false;
			
			foreach(GMItem item in Items)
			{
				// Only the first matching item takes the container; the break stops it from being
				// added to a second one.
				if(item.MoveType.Equals(Number) && item.Accepts(container))
				{
					item.AddPickedContainer(container);
					addedToExistent = true;
					break;
				}
			}
			
			if(!addedToExistent)
			{
				string batchNumber = string.Empty;
				// Only cylinders and bundles supply a batch number; any other container type gives
				// the new item an empty batch.
				if (container is Cylinder)
				{
					batchNumber = ((Cylinder)container).BatchNumber;
				}
				else if (container is Bundle)
				{
					batchNumber = ((Bundle)container).BatchNumber;
				}
				
				// The material is the full or the empty material number, depending on whether the
				// container is currently full. Order number and position are taken from the
				// container.
				GMItem item = new GMItem(GetNextItemNumber(), container.IsFull ? container.MatNrFull : container.MatNrEmpty,
					container.IsFull, batchNumber, container.AufNr, container.PosNr);
				
				PopulateNewItem(item);
				item.AddPickedContainer(container);
				
				Items.Add(item);
			}
		
		}
		
		public override void AddUntracked(IUntracked untracked, string batchnunmber)
		{		
			bool addedToExistent = false;

			foreach(GMItem item in Items)
			{
				if(item.MoveType.Equals(Number) && item.Accepts(untracked, batchnunmber))
				{
					// Merging adds quantities: an item that accepts two calls of 3 and 2 units
					// ends up with 5.
					item.QuantityActual += untracked.Quantity;
					addedToExistent = true;
					break;
				}
			}
			
			if(!addedToExistent)
			{
				GMItem item = new GMItem(GetNextItemNumber(), untracked.Product.ProductNumber, untracked.Product.IsFull, batchnunmber, string.Empty, string.Empty);
				
				PopulateNewItem(item);
				// The unit is set only when the item is created; merged quantities are added
				// without comparing units here.
				item.Unit = untracked.Unit;
				item.QuantityActual += untracked.Quantity;
				
				Items.Add(item);
			}
		}

		//===============================================================
		//####################################
		//####################################
		// Equals/HashCode
		//####################################
		//####################################
		public override bool Equals(object obj) 
		{
			if(obj == null || !(obj is CostcenterMovement))
			{
				return false;
			}
			
			// Equality rests on the number alone, matching GetHashCode below. Changing Number
			// through its setter changes both, which matters for an instance already held in a
			// hashed collection.
			return this.number.Equals((obj as CostcenterMovement).number);
		}

		public override int  GetHashCode() 
		{
			return this.number.GetHashCode();
		}
	}
}
