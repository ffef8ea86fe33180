/*
 * Gives persistent objects identity-based equality. Two instances are equal when their identifiers
 * are equal, and hash codes follow the identifier.
 */
using System;

namespace Vallalor.Babel.Persistence
{
    public abstract class APersistentObject : BO.ABoObject, IPersistentObject
    {
        public abstract object GetIdentifier();

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is APersistentObject)) { return false; }
            // Any two subclasses with equal identifiers compare equal, because the runtime types
            // are not compared here.
            return this.GetIdentifier().Equals((obj as APersistentObject).GetIdentifier());
        }

        public override int GetHashCode()
        {
            return this.GetIdentifier().GetHashCode();
        }

        public bool IsSameObjectInstance(object obj)
        {
            if (obj == null || !this.GetType().Equals(obj.GetType())) { return false; }
            // Unlike Equals, this needs the same runtime type and compares the default object hash
            // codes instead of identifiers.
            return this.GetBaseHashCode().Equals((obj as APersistentObject).GetBaseHashCode());
        }

        public int GetBaseHashCode()
        {
            return base.GetHashCode();
        }



        protected APersistentObject()
        {
        }
    }
}
