/*
 * Named group of allowed targets and back nodes read from one mapping element. Views share the
 * same instance when they refer to the same name.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.Navigation
{
    public class Mapping
    {
        private string name;

        private List<Target> targets = new List<Target>();

        private List<Backnode> backnodes = new List<Backnode>();

        internal Mapping(string name)
        {
            this.name = name;
        }

        public string Name => name;
        public List<Target> Targets => targets;
        public List<Backnode> Backnodes => backnodes;
    }
}
