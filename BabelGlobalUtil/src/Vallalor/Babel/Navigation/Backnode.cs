namespace Vallalor.Babel.Navigation
{
    /// <summary>
    /// A view that the views of a mapping may go back to; listed in the navigation XML as a
    /// backnode.
    /// </summary>
    public class Backnode
    {
        private string name;

        public Backnode(string name)
        {
            this.name = name;
        }

        public string Name => name;
    }
}
