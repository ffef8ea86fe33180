/*
 * Navigation destination that adds a lookup key and a settable content string, which starts null,
 * to the element's name and class.
 */
namespace Vallalor.Babel.Navigation
{
    public class Target : Element
    {
        private string content;
        private string key;

        public Target(string name, string className, string key) : base(name, className)
        {
            this.key = key;
            content = null;
        }

        public string Content { get => content; set => content = value; }
        public string Key => key;
    }
}
