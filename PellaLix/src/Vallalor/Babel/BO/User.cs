/*
 * Wraps a SAP user record whose fields back most properties. It adds the user's authorised
 * transactions, named parameters, product-list configs, and linked plant, filling station and
 * product mapper. Parameters looked up by name drive fallbacks and permission checks. Printer
 * settings fall back from hardware values to parameters, and permission checks combine parameters
 * with the transactions held in credentials. Setting UserId also sets the user id in credentials.
 */
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.Transaction;

namespace Vallalor.Babel.BO;

/// <summary>
/// informations of a babel user
/// </summary>
public class User : APersistentObject
{
    /// <summary>
    /// UsertypeBabel and UsertypeSalsa are also used as sales document type codes in
    /// DefaultSalesDocumentType.
    /// </summary>
    public const string UsertypeBabel = "01";
    public const string UsertypeSalsa = "02";
    public const string UsertypeSapgui = "03";

    private SapWas.ZMCT_S_USER_ALTERNATIVE zmctUser;
    private UserTransactions credentials = new UserTransactions();
    private Dictionary<string, Parameter> parameter = new Dictionary<string, Parameter>();
    private List<ProductListConfig> productListConfigs = new List<ProductListConfig>();

    private Plant plant;
    private FillingStation fillingStation;
    private ProductMapper productMapper;
    private const string initialPasswd = "1234";

    /// <summary>
    /// Clears any existing transactions before loading, so credentials hold only the given
    /// authorisation rows.
    /// </summary>
    public User(SapWas.ZMCT_S_USER_ALTERNATIVE zmctUser, SapWas.ZMCT_S_SOAP_USER_AUTH[] authorisation)
    {
        this.zmctUser = zmctUser;

        credentials.UserId = zmctUser.USERID;
        credentials.RemoveAll();
        credentials.Add(authorisation);
    }

    /// <summary>
    /// No authorisations are loaded here; credentials only receive the user id.
    /// </summary>
    public User(SapWas.ZMCT_S_USER_ALTERNATIVE zmctUser)
    {
        this.zmctUser = zmctUser;
        credentials.UserId = zmctUser.USERID;
    }

    /// <summary>
    /// Credentials get no user id until UserId is set.
    /// </summary>
    public User() => zmctUser = new SapWas.ZMCT_S_USER_ALTERNATIVE();

    public virtual string UserId
    {
        get => zmctUser.USERID;
        set
        {
            // Writes the id to both the record and credentials so the two stay the same.
            zmctUser.USERID = value;
            credentials.UserId = value;
        }
    }

    public virtual string Mandt
    {
        get => zmctUser.MANDT;
        set => zmctUser.MANDT = value;
    }

    public virtual string CompanyCode
    {
        get => zmctUser.COMPANYCODE;
        set => zmctUser.COMPANYCODE = value;
    }

    public string NameFirst
    {
        get => zmctUser.NAMEFIRST;
        set => zmctUser.NAMEFIRST = value;
    }

    public string NameLast
    {
        get => zmctUser.NAMELAST;
        set => zmctUser.NAMELAST = value;
    }

    public string Werks
    {
        get => zmctUser.PLANT;
        set => zmctUser.PLANT = value;
    }

    public virtual Plant Plant
    {
        get => plant;
        set => plant = value;
    }

    public virtual string VkOrg
    {
        get => zmctUser.VKORG;
        set => zmctUser.VKORG = value;
    }

    public virtual string VtWeg
    {
        get => zmctUser.VTWEG;
        set => zmctUser.VTWEG = value;
    }

    public virtual string SpArt
    {
        get => zmctUser.SPART;
        set => zmctUser.SPART = value;
    }

    public virtual string VkGrp
    {
        get => zmctUser.VKGRP;
        set => zmctUser.VKGRP = value;
    }

    public virtual string VkBur
    {
        get => zmctUser.VKBUR;
        set => zmctUser.VKBUR = value;
    }

    public string EkOrg
    {
        get => zmctUser.EKORG;
        set => zmctUser.EKORG = value;
    }

    public string EkGrp
    {
        get => zmctUser.EKGRP;
        set => zmctUser.EKGRP = value;
    }

    public virtual string Password
    {
        get => zmctUser.PASSWORD;
        set => zmctUser.PASSWORD = value;
    }

    public virtual UserTransactions Credentials
    {
        get => credentials;
        set => credentials = value;
    }

    public List<Parameter> Parameter
    {
        get
        {
            // Returns a copy each time, so adding to it does not register a parameter; use
            // AddParameter for that.
            List<Parameter> returnObj = new List<Parameter>();

            foreach (Parameter param in parameter.Values)
            {
                returnObj.Add(param);
            }

            return returnObj;
        }
    }

    public List<ProductListConfig> ProductListConfigs => productListConfigs;

    public string FillStation => zmctUser.FILLSTATION;

    public FillingStation FillingStation
    {
        get => fillingStation;
        set => fillingStation = value;
    }

    /// <summary>
    /// Maps the SAP default order type to a sales document type. "SO" gives "01", the same as any
    /// unknown code, and "RE" gives "02", because the two constants hold those values.
    /// </summary>
    public virtual SalesDocumentType DefaultSalesDocumentType => zmctUser.DEFAULT_AUART switch
    {
        "SO" => new SalesDocumentType(UsertypeBabel),
        "BV" => new SalesDocumentType("06"),
        "LA" => new SalesDocumentType("11"),
        "BLNK" => new SalesDocumentType("09"),
        "FREE" => new SalesDocumentType("13"),
        "ZTSO" => new SalesDocumentType("14"),
        "RE" => new SalesDocumentType(UsertypeSalsa),
        _ => new SalesDocumentType("01")
    };

    /// <summary>
    /// BP020: returns an identifier for the FillStation-BusinessObjects
    /// </summary>
    private string FillStationOid => FillStation + "#" + CompanyCode;

    public virtual ProductMapper ProductMapper
    {
        get => productMapper;
        set => productMapper = value;
    }

    /// <summary>
    /// return the printer that should be used (local printer gets the highest priority)
    /// </summary>
    public string Printer
    {
        get
        {
            // A null or empty hardware printer falls back to OFFLINE_PRINTER, which is itself
            // empty when that parameter is not defined.
            string printer = hardwareType.Printer ?? string.Empty;

            return string.IsNullOrEmpty(printer) ? GetParameterValue("OFFLINE_PRINTER") : printer;
        }
    }

    public virtual string PrintLayout
    {
        get
        {
            // Only an exact empty string falls back to the OFFLINE_PRINT_LAYOUT parameter.
            string layout = hardwareType.PrintLayout;

            return layout.Equals(string.Empty) ? GetParameterValue("OFFLINE_PRINT_LAYOUT") : layout;
        }
    }

    public string ComPort
    {
        get
        {
            string comPort = hardwareType.ComPort;

            return comPort.Equals(string.Empty) ? GetParameterValue("COM_PORT") : comPort;
        }
    }

    /// <summary>
    /// Calls Equals on the argument, so a null password throws.
    /// </summary>
    public static bool PasswordIsInitial(string passwd) => passwd.Equals(initialPasswd);

    public void AddParameter(Parameter newParameter)
    {
        // A parameter with the same name is replaced, so the last one added wins.
        if (parameter.ContainsKey(newParameter.ParameterName))
        {
            parameter.Remove(newParameter.ParameterName);
        }

        parameter.Add(newParameter.ParameterName, newParameter);
    }

    /// <summary>
    /// returns the value as string of given parameter
    /// </summary>
    /// <param name="parameterName"></param>
    /// <returns></returns>
    public virtual string GetParameterValue(string parameterName) =>
        parameter.TryGetValue(parameterName, out Parameter? value) ? value.ParameterValue : string.Empty;

    /// <summary>
    /// returns the value as int of given parameter
    /// </summary>
    /// <param name="parameterName"></param>
    /// <returns></returns>
    public int GetIntParameterValue(string parameterName)
    {
        // Returns -1 both when the parameter is missing and when its text cannot be parsed, such
        // as "abc". A stored "-1" therefore looks the same as either case.
        try
        {
            if (parameter.ContainsKey(parameterName))
            {
                return int.Parse(parameter[parameterName].ParameterValue);
            }
        }
        catch
        {
        }

        return -1;
    }

    /// <summary>
    /// Gets the already parsed integer value of a parameter; throws if missing.
    /// </summary>
    public int GetParameterIntegerValue(string parameterName)
    {
        // Unlike GetIntParameterValue, this reads the Parameter's IntegerValue instead of parsing
        // text.
        if (parameter != null
            && parameter.TryGetValue(parameterName, out Parameter? param)
            && param != null)
        {
            return param.IntegerValue;
        }
        else
        {
            throw new KeyNotFoundException($"Parameter '{parameterName}' not found or has no integer value.");
        }
    }

    /// <summary>
    /// returns true, if there is a parameter with this name and is active
    /// </summary>
    /// <param name="parameterName"></param>
    /// <returns></returns>
    public virtual bool ParameterActive(string parameterName) => parameter.ContainsKey(parameterName) && parameter[parameterName].Active;

    /// <summary>
    /// returns true, if there is a parameter with this name and its composed valued is not empty
    /// </summary>
    /// <param name="parameterName"></param>
    /// <returns></returns>
    public virtual bool ComposedParameterActive(string parameterName, byte entry) => parameter.ContainsKey(parameterName) && (parameter[parameterName].ComposedValue & entry) > 0;

    /// <summary>
    /// returns the productListConfig for a transaction
    /// </summary>
    /// <param name="transaction"></param>
    public virtual ProductListConfig GetProductListConfig(ProductListTransaction transaction)
    {
        // The first config with a matching transaction is returned, and null when none matches.
        foreach (ProductListConfig plc in ProductListConfigs)
        {
            if (plc.Transaction == transaction)
            {
                return plc;
            }
        }

        return null;
    }

    #region IBabelBusinessObject

    /// <summary>
    /// The identifier is the type name plus user id, e.g. a user "U1" gives
    /// "Vallalor.Babel.BO.User#U1".
    /// </summary>
    public override object GetIdentifier() => GetType().ToString() + "#" + UserId;

    #endregion IBabelBusinessObject

    public virtual bool IsAllowedToChangeContainerState(bool isFull)
    {
        // The ALLOW_CONTAINERSTATE_CHANGE parameter must be active first. A full container then
        // needs ChangeFull2Empty, and an empty one needs ChangeEmpty2Full.
        if (ParameterActive("ALLOW_CONTAINERSTATE_CHANGE"))
        {
            if (isFull)
            {
                return credentials.IsValidTransaction(Transactions.ChangeFull2Empty);
            }

            return credentials.IsValidTransaction(Transactions.ChangeEmpty2Full);
        }

        return false;
    }

    public virtual bool IsESignMandatory(bool babelIsOnline, bool isReplenishmentDelivery)
    {
        // "X" always requires a signature. "A" and "C" require it when online and "B" and "D" when
        // offline, and "C" and "D" only apply to non-replenishment deliveries. For example, mode
        // "D" offline gives true for a regular delivery and false for a replenishment delivery.
        string esignmode = GetParameterValue("DELIVER_ESIGN_MANDATORY");

        bool mandatoryAlways = esignmode.Equals("X");
        bool mandatoryIfOfflineReplenishment = esignmode.Equals("B") || (!isReplenishmentDelivery && esignmode.Equals("D"));
        bool mandatoryIfOfflineRegular = esignmode.Equals("A") || (!isReplenishmentDelivery && esignmode.Equals("C"));

        return mandatoryAlways || (mandatoryIfOfflineRegular && babelIsOnline) || (mandatoryIfOfflineReplenishment && !babelIsOnline);
    }

    public virtual bool IsAllowedToHandleProduct(Product product)
    {
        // The first matching category decides, checked in the order medical, drug, standard.
        // Holding that category's exclude transaction denies access, and a product in none of the
        // categories is allowed.
        if (product.IsMedicalDevice)
        {
            return !Credentials.IsValidTransaction(Transactions.ExcludeMedicalDevices);
        }
        else if (product.IsDrugMaterial)
        {
            return !Credentials.IsValidTransaction(Transactions.ExcludeDrugs);
        }
        else if (product.IsStandardMaterial)
        {
            return !Credentials.IsValidTransaction(Transactions.ExcludeStandardMaterials);
        }

        return true;
    }
}
