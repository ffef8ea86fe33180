/*
 * Immutable label and value pair: both strings are set once in the constructor and only read
 * afterwards.
 */
namespace Vallalor.Babel.BO
{
    public class Info
    {
	    private string label;
        private string val;

        public Info(string label, string val)
        {
            this.label = label;
            this.val = val;
        }

        public string Label
        {
            get { return this.label; }
        }

        public string Value
        {
            get { return this.val; }
        }
    }
}
