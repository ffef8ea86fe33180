/*
 * Keeps one shared registry of product groups keyed by product-group code, filled from SAP
 * product-group rows. Each row adds its description to the group with the same code, and a group
 * is created the first time its code is seen. Lookups by code, or by a Product's ProductGroup,
 * return null when no group matches. Clear empties the registry so it can be filled again.
 */
using Autofac;
using BabelGlobalUtil;
using SapWas;

namespace Vallalor.Babel.BO;

public class ProductGroupUtil
{
    public static ProductGroupUtil Instance
    {
        get
        {
            // The lock makes sure that only one instance is created, even when the first accesses
            // happen at the same time.
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new ProductGroupUtil();
                }

                return instance;
            }
        }
    }

    private static ProductGroupUtil instance;
    private static object syncRoot = new object();
    private Dictionary<string, ProductGroup> productGroups = new Dictionary<string, ProductGroup>();

    // lazy resolution
    private readonly Lazy<ILoggingService> logging = new(() => DIRegistration.Container.Resolve<ILoggingService>());

    public List<ProductGroup> GroupList
    {
        get
        {
            // Returns a new list on each call, so changing it does not change the registry.
            List<ProductGroup> returnObj = new List<ProductGroup>();

            foreach (ProductGroup group in productGroups.Values)
            {
                returnObj.Add(group);
            }

            return returnObj;
        }
    }

    private ProductGroupUtil()
    {
    }

    public void AddProductGroup(ZMCT_S_PRODUCT_GROUP group)
    {
        if (group is null)
            return;

        string key = group.ZZ_PRODU;
        if (string.IsNullOrWhiteSpace(key))
        {
            // Rows with a blank code are logged and dropped, because they have no key to file
            // under.
            logging?.Value?.Debug(this,
                $"[AddProductGroup] ZZ_PRODU is null/empty. Dump: ZZ_PRODU=<null>, Other fields: {Dump(group)}");
            return;
        }

        // There is one ProductGroup per code, so later rows with the same code only add
        // descriptions to it.
        if (!productGroups.TryGetValue(key, out var pg))
        {
            pg = new ProductGroup(key);
            productGroups.Add(key, pg);
        }

        pg.AddDescription(group);
    }

    private static string Dump(ZMCT_S_PRODUCT_GROUP g)
    {
        return $"ZZ_PRODU={g.ZZ_PRODU ?? "<null>"}";
    }

    public void Clear()
    {
        productGroups.Clear();
    }

    public ProductGroup GetProductGroup(string gasCode)
    {
        // A null code returns null before the dictionary is used, since a Dictionary lookup throws
        // on a null key.
        if (gasCode != null && productGroups.ContainsKey(gasCode))
        {
            return productGroups[gasCode];
        }
        
        else
        {
            return null;
        }
    }


    public ProductGroup GetProductGroup(Product product)
    {
        if (product is not null)
        {
            return GetProductGroup(product.ProductGroup);
        }

        return null;
    }
}
