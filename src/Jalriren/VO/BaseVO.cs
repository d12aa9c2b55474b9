/*
 * Base for value objects identified by an int id: an id above zero counts as persisted, and both
 * equality and the hash code use the id alone, so two instances with the same id are
 * interchangeable as dictionary keys.
 */
using System;
using LitJson;

namespace Jalriren.VO
{
    [Serializable]
    public abstract class BaseVO
    {
        public int id;

        protected BaseVO()
        {
        }

        public bool IsPersisted
        {
            get { return id > 0; }
        }

        /// <summary>
        /// Same reference or both null gives true, exactly one null gives false, otherwise ids are
        /// compared without checking runtime type, unlike Equals(object), which also requires the
        /// same type.
        /// </summary>
        public static bool operator == (BaseVO a, BaseVO b) {
            if( object.ReferenceEquals( a, b ) ) {
                return true;
            }
            if( ( object)a == null || ( object )b == null ) {
                return false;
            }
            return a.id == b.id;
        }

        public static bool operator != (BaseVO a, BaseVO b) {
            return !(a == b);
        }
        public override int GetHashCode() {
            return id;
        }
        public override bool Equals (object target) {
            if (target == null || GetType () != target.GetType ()) {
                return false;
            }
            return Equals ((BaseVO)target);
        }
        private bool Equals (BaseVO target) {
            return id == target.id;
        }
    }
}
