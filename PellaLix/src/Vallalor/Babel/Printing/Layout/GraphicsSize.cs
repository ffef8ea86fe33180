/*
 * Plain mutable width-and-height pair behind IGraphicsSize. The parameterless constructor gives 0
 * by 0, and neither the constructors nor the setters check their values, so negative or zero sizes
 * are kept as given.
 */
namespace Vallalor.Babel.Printing.Layout
{
    public class GraphicsSize : IGraphicsSize
    {
        private int width;
        private int height;

        public GraphicsSize()
        {
            this.width = 0;
            this.height = 0;
        }

        public GraphicsSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }
    }
}
