/*
 * Describes one view: its action string and the mappings that define where it may navigate.
 * Lookups scan the mappings in order, and within each mapping the targets in order, returning the
 * first match. IsValidTarget and GetTarget compare target names, while GetTargetByKey compares
 * target keys.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.Navigation
{
    public class ViewDefinition : Element
    {
        private string action;

        private List<Mapping> mappings = new List<Mapping>();

        public ViewDefinition(string name, string className, string action) : base(name, className)
        {
            this.action = action;
        }

        public bool IsValidTarget(string key)
        {
            foreach (Mapping mapping in mappings)
            {
                foreach (Target target in mapping.Targets)
                {
                    if (target.Name.Equals(key))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public Target? GetTarget(string key)
        {
            foreach (Mapping mapping in mappings)
            {
                foreach (Target target in mapping.Targets)
                {
                    if (target.Name.Equals(key))
                    {
                        return target;
                    }
                }
            }

            return null;
        }

        public string Action => action;

        public List<Mapping> Mappings => mappings;

        /// <summary>
        /// Equals is called on key, so key must not be null. A target whose key attribute was
        /// missing has an empty key and matches only an empty string.
        /// </summary>
        public Target? GetTargetByKey(string key)
        {
            foreach (Mapping mapping in mappings)
            {
                foreach (Target target in mapping.Targets)
                {
                    if (key.Equals(target.Key))
                    {
                        return target;
                    }
                }
            }

            return null;
        }
    }
}
