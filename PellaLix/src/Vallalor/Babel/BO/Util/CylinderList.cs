using System.Collections;
using System.Collections.Generic;

namespace Vallalor.Babel.BO.Util
{

    /// <summary>
    /// List that expands regular List class.
    /// </summary>
    public class CylinderList : List<Cylinder>, IList, ICollection, IEnumerable
    {
        #region Fields
        /// <summary>
	    /// Reference to the palet, that calls this.
	    /// </summary>
        Pallet pallet;
	    /// <summary>
	    /// Reference to the bundle, that calls this.
	    /// </summary>
        Bundle bundle;
        #endregion Fields

        #region Constructor & destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public CylinderList(Pallet pallet, Bundle bundle)
        {
            // Every added cylinder gets both references, so a list built with a null pallet clears
            // the cylinder's Pallet.
            this.pallet = pallet;
            this.bundle = bundle;
        }

        /// <summary>
        /// Both references stay null, so adding through this list clears the cylinder's Pallet and
        /// Bundle.
        /// </summary>
        public CylinderList() { }
        #endregion Constructor & destructor

        #region Methods

        /// <summary>
        /// Add a cylinder type to the list.
        /// </summary>
        public new void Add(Cylinder cylinder)
        {
            // A null is ignored. IList.Add passes non-Cylinder objects through as null, so they
            // end up here too.
            if (cylinder == null)
            {
                return;
            }

            // Undo state is recorded only for lists that belong to a pallet, and before the list
            // changes, so the undo captures the earlier contents.
            if (pallet != null)
            {
                pallet.Add2UndoTransaction();
                cylinder.Add2UndoTransaction();
            }

            base.Add(cylinder);

            // Use hidden new methods, that avoid endless loops.
            cylinder.Pallet = pallet;
            cylinder.Bundle = bundle;
        }

        /// <summary>
        /// Remove Cyinder from cylinder lsit.
        /// </summary>
        public new void Remove(Cylinder cylinder)
        {
            if (pallet != null)
            {
                pallet.Add2UndoTransaction();
                cylinder.Add2UndoTransaction();
            }

            // The back-references are cleared only when the cylinder was actually in the list.
            if (base.Remove(cylinder))
            {
                // Use hidden new methods, that avoid endless loops.
                cylinder.Pallet = null;
                cylinder.Bundle = null;
            }
        }

        /// <summary>
        /// Clear list.
        /// </summary>
        public new void Clear()
        {
            if (pallet != null)
            {
                pallet.Add2UndoTransaction();
                foreach (Cylinder cyl in this)
                {
                    cyl.Add2UndoTransaction();
                }
            }

            foreach (Cylinder cyl in this)
            {
                // Use hidden new methods, that avoid endless loops.
                cyl.Pallet = null;
                cyl.Bundle = null;
            }

            base.Clear();
        }

        #endregion Methods

        #region interface IList


        // This methods is Added to avoid a exception in the designer (VS.NET)
        // The designer needs this methode to deliver a xml-code structure

        int IList.Add(object obj)
        {
            var cylinder = obj as Cylinder;
            this.Add(cylinder);
            // Returns -1 when the object was not a Cylinder.
            return IndexOf(cylinder);
        }

        void IList.Remove(object value)
        {
            var cylinder = value as Cylinder;
            this.Remove(cylinder);
        }

        void IList.Clear()
        {
            foreach (Cylinder cyl in this)
            {
                cyl.Pallet = null;
                cyl.Bundle = null;
            }
            base.Clear();
        }

        bool IList.Contains(object value)
        {
            var cylinder = value as Cylinder;
            return this.Contains(cylinder);
        }

        int IList.IndexOf(object value)
        {
            var cylinder = value as Cylinder;
            return this.IndexOf(cylinder);
        }

        void IList.Insert(int index, object value)
        {
            var cylinder = value as Cylinder;
            // Insert, RemoveAt and the indexer go straight to the base List. They record no undo
            // state and set no back-references.
            this.Insert(index, cylinder);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return base[index]; }
            set { base[index] = value as Cylinder; }
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            var cylinders = new Cylinder[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                cylinders[i] = array.GetValue(i) as Cylinder;
            }

            this.CopyTo(cylinders, index);
            System.Array.Copy(cylinders, index, array, index, this.Count);
        }

        int ICollection.Count
        {
            get { return this.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return null; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

    }


}
