/*
 * Fills a container's empty and full material numbers and products from one scanned material
 * number. A single shared instance holds a session and a session service, both resolved from the
 * DI container when that instance is built. FindProductMapping clears both material fields and
 * looks up the scanned product. Based on the product's container type, it then either fills the
 * opposite side through the session's product mapper or uses the same material for both sides.
 * Before returning, it turns any null material field into an empty string.
 */
using Autofac;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using BabelGlobalUtil;
using IContainer = Vallalor.Babel.BO.IContainer;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// Util Class for Products
    /// </summary>
    public class ProductUtil
    {

        #region Singleton
        /// <summary>
        /// retrieves an instance of the object o
        /// </summary>
        public static ProductUtil Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// returns a singleton instance
        /// </summary>
        private static readonly ProductUtil instance = new ProductUtil();
        /// <summary>
        /// Both dependencies are resolved once, when the static instance is created, so the DI
        /// registrations must exist before Instance is first read.
        /// </summary>
        private readonly ISession session = DIRegistration.Container.Resolve<PellaLix.Session.Util.ISessionManager>().GetSession();
        private readonly IBabelSessionService sessionService = DIRegistration.Container.Resolve<IBabelSessionService>();

        /// <summary>
        /// Finds the product mapping for product matNr
        /// </summary>
        /// <param name="matNr">The mat nr.</param>
        /// <param name="container">The container.</param>
        public void FindProductMapping(string matNr, IContainer container)
        {
            // Clearing both fields first means an unknown material leaves empty strings rather
            // than values from an earlier scan.
            container.MatNrEmpty = string.Empty;
            container.MatNrFull = string.Empty;
            Product? selectProduct = sessionService.GetProduct(matNr);
            if(selectProduct == null)
            {
                // When the product is not found, the early return leaves EmptyProduct and
                // FullProduct as they were.
                return;
            }
            // A container type other than the five listed cases changes nothing after the reset.
            switch (selectProduct.ContainerType)
            {
                case "02":
                    if (selectProduct.IsEmpty)
                    {
                        container.MatNrEmpty = matNr;
                        container.EmptyProduct = selectProduct;
                        // If the mapper returns an empty string, the bundle default parameter is
                        // used instead. If it returns null, no fallback applies and FullProduct is
                        // not looked up.
                        container.MatNrFull = session.ProductMapper.GetFull(matNr);
                        if (string.Empty.Equals(container.MatNrFull))
                        {
                            container.MatNrFull = session.User.GetParameterValue("DEFAULT_CONF_MATNR_BUNDLE");
                        }
                        if (container.MatNrFull != null)
                        {
                            container.FullProduct = sessionService.GetProduct(container.MatNrFull);
                        }
                    }
                    else
                    {
                        container.MatNrFull = matNr;
                        container.FullProduct = selectProduct;
                        // The empty side has no default fallback, and only a null result skips the
                        // product lookup.
                        container.MatNrEmpty = session.ProductMapper.GetEmpty(matNr);
                        if (container.MatNrEmpty != null)
                        {
                            container.EmptyProduct = sessionService.GetProduct(container.MatNrEmpty);
                        }
                    }
                    break;
                // Works like "02", but falls back to the cylinder default material.
                case "01":
                    if (selectProduct.IsEmpty)
                    {
                        container.MatNrEmpty = matNr;
                        container.EmptyProduct = selectProduct;
                        container.MatNrFull = session.ProductMapper.GetFull(matNr);
                        if (string.Empty.Equals(container.MatNrFull))
                        {
                            container.MatNrFull = session.User.GetParameterValue("DEFAULT_CONF_MATNR_CYLINDER");
                        }
                        if (container.MatNrFull != null)
                        {
                            container.FullProduct = sessionService.GetProduct(container.MatNrFull);
                        }
                    }
                    else
                    {
                        container.MatNrFull = matNr;
                        container.FullProduct = selectProduct;
                        container.MatNrEmpty = session.ProductMapper.GetEmpty(matNr);
                        if (container.MatNrEmpty != null)
                        {
                            container.EmptyProduct = sessionService.GetProduct(container.MatNrEmpty);
                        }
                    }
                    break;
                // The same material and product fill both sides, so nothing is mapped.
                case "05":
                    container.MatNrEmpty = matNr;
                    container.EmptyProduct = selectProduct;
                    container.MatNrFull = matNr;
                    container.FullProduct = selectProduct;
                    break;
                case "03":
                case "04":
                    container.MatNrEmpty = matNr;
                    container.EmptyProduct = selectProduct;
                    container.MatNrFull = matNr;
                    container.FullProduct = selectProduct;
                    break;
            }
            // This catches nulls from the mapper or from the default parameter, so callers always
            // see strings.
            if (container.MatNrEmpty == null)
            {
                container.MatNrEmpty = string.Empty;
            }
            if (container.MatNrFull == null)
            {
                container.MatNrFull = string.Empty;
            }
        }
    }
}
