/*
 * Holds the immutable name and class name shared by navigation targets and view definitions.
 */
namespace Vallalor.Babel.Navigation
{
    public class Element
    {
        private string className;
        private string name;

        public Element(string name, string className)
        {
            this.name = name;
            this.className = className;
        }

        public string Name => name;
        public string ClassName => className;
    }
}
