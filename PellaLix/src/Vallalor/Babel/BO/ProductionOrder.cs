/*
 * Holds a production order identifier, fixed at construction and empty when built through the
 * parameterless constructor.
 */
namespace Vallalor.Babel.BO
{
    public class ProductionOrder
    {
        private string id = string.Empty;

        public ProductionOrder()
        {
        }

        public ProductionOrder(string id)
        {
            this.id = id;
        }
        #region Properties
        public virtual string Id
        {
            get { return id; }
        }
        #endregion
    }
}
