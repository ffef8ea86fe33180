/*
 * Loads validation rules once from an embedded XML resource and answers later lookups from static
 * tables. Init parses the document through ReadNodes, which walks elements depth-first in document
 * order. Each configuration element becomes a Configuration stored under "reference#transaction".
 * Each check inside it fills one slot of that instance's errors array, and each collects element
 * under a check is added to that check's list of collected errors. Handler elements become objects
 * created by reflection and stored in a second table under the same key format. GetInstance and
 * GetHandler look up an object's type name or a string, then fall back to transaction-wide and
 * global entries, so Init must run first.
 */
using Autofac;
using PellaLix.Session;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Session;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.ErrorHandler;
using Vallalor.Babel.Validating.Validators;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;

namespace Vallalor.Babel.Validating
{
  public class Configuration
  {
    #region Constants

    private const string NodeValidation = "validation";
    private const string NodeConfiguration = "configuration";
    private const string NodeHandler = "handler";
    private const string NodeCheck = "check";
    private const string NodeCollects = "collects";
    private const string AttName = "name";
    private const string AttClass = "class";
    private const string AttReference = "reference";
    private const string AttTransaction = "transaction";
    private const string AttPosition = "position";

    #endregion

    #region Fields

    /// <summary>
    /// Configurations by "reference#transaction" key, filled only by ReadNodes.
    /// </summary>
    private static Hashtable instances = new Hashtable();
    /// <summary>
    /// Parse state: the configuration whose children are being read, so that a check can find its
    /// owner. It is null until the first configuration element, and a check read while it is null
    /// is ignored.
    /// </summary>
    private static Configuration currentConf;
    /// <summary>
    /// Parse state: the list of the check read last. Add stores this same list object in
    /// collectedErrors before the check's children are read, so collects elements appended
    /// afterwards land in the stored list.
    /// </summary>
    private static List<ValidatingError> currentNode;
    /// <summary>
    /// Handler objects by "reference#transaction" key, created from the class attribute of handler
    /// elements.
    /// </summary>
    private static Hashtable handler = new Hashtable();
    /// <summary>
    /// Set only after a complete parse, so if Init throws, the next call parses again.
    /// </summary>
    private static bool isInitialized = false;
    private static ILoggingService log = DIRegistration.Container.Resolve<ILoggingService>();
    private string name;
    private string transaction;
    /// <summary>
    /// Validating errors by check position, where position 1 is index 0.
    /// </summary>
    private ValidatingError[] errors;
    /// <summary>
    /// Maps a check's ValidatingError to the List&lt;ValidatingError&gt; named by its collects
    /// children.
    /// </summary>
    private Hashtable collectedErrors;

    #endregion

    /// <summary>
    /// checkCount is the child node count of the configuration element, which can exceed its number
    /// of check elements. Slots that no check fills keep ValidatingError's default value.
    /// </summary>
    public Configuration(string name, string transaction, int checkCount)
    {
      this.name = name;
      this.transaction = transaction;

      if (checkCount < 0)
      {
        throw new ArgumentOutOfRangeException("checkCount", "checkCount must not be negative.");
      }

      this.errors = new ValidatingError[checkCount];
      this.collectedErrors = new Hashtable();
    }

    #region Private Properties

    /// <summary>
    /// Lookup key of this instance: name A and transaction B give "A#B".
    /// </summary>
    private string Key => GenerateKey(this.name, this.transaction);

    #endregion

    #region Private Methods

    /// <summary>
    /// Uses the same format GetKey builds at lookup time, so a reference attribute must equal
    /// either a full type name or the string a caller passes.
    /// </summary>
    private static string GenerateKey(string name, string transaction)
    {
      return name + "#" + transaction;
    }

    /// <summary>
    /// Parses only on the first successful call; later calls return at once.
    /// </summary>
    public static void Init()
    {
      if (!isInitialized)
      {
        System.Reflection.Assembly assembly = typeof(Configuration).Assembly;

        using (var stream = assembly?.GetManifestResourceStream("PellaLix.Raw.Validation.xml"))
        {
          if (stream == null)
          {
            throw new FileNotFoundException("Validation.xml was not found in the specified resource path.");
          }

          XmlDocument doc = new XmlDocument();
          doc.Load(stream);
          // Selects the document element only when it is named validation; any other root throws.
          XmlNodeList list = doc.SelectNodes("/" + Configuration.NodeValidation);
          if (list == null || list.Count == 0)
          {
            throw new Exception("No root node " + Configuration.NodeValidation);
          }

          // The root passes through the default case of ReadNodes, which descends into its
          // children.
          Configuration.ReadNodes(list);
          Configuration.isInitialized = true;
        }
      }
    }

    /// <summary>
    /// Recursive. Non-element nodes such as text and comments are skipped. A continue inside the
    /// switch moves on to the next sibling and skips that node's children.
    /// </summary>
    private static void ReadNodes(XmlNodeList list)
    {
      foreach (XmlNode node in list)
      {
        if (node.NodeType == XmlNodeType.Element)
        {

          if (node.Attributes == null)
          {
            log.Error(
              null, 
              "Configuration - ReadNodes", 
              new Exception("Node has no attributes"), 
              "ReadNodes", 
              106);
            continue;
          }

          switch (node.Name)
          {
            // Needs the class, reference and transaction attributes; if one is missing, the node
            // is logged and skipped. A type that fails to load or construct, or a duplicate key
            // rejected by Hashtable.Add, throws here. The exception is logged and parsing goes on,
            // so the first handler for a key is kept.
            case Configuration.NodeHandler:
              try
              {
                string classAttr = node.Attributes[Configuration.AttClass]?.Value;
                string refAttr = node.Attributes[Configuration.AttReference]?.Value;
                string transAttr = node.Attributes[Configuration.AttTransaction]?.Value;

                if (classAttr == null || refAttr == null || transAttr == null)
                {
                  log.Error(
                    null,
                    "Configuration - ReadNodes",
                    new Exception("Required attributes missing"),
                    "ReadNodes",
                    121);
                  continue;
                }

                Configuration.handler.Add(GenerateKey(refAttr, transAttr), Configuration.TryCreateInstanceWithParameter(classAttr));
              }
              catch (Exception ex)
              {
                log.Error(
                  null,
                  "Configuration - ReadNodes",
                  ex,
                  "ReadNodes",
                  132);
              }
              break;

            // A configuration missing either attribute is logged and skipped together with all its
            // checks.
            case Configuration.NodeConfiguration:
              string refAttribute = node.Attributes[Configuration.AttReference]?.Value;
              string transAttribute = node.Attributes[Configuration.AttTransaction]?.Value;

              if (refAttribute == null || transAttribute == null)
              {
                log.Error(
                  null,
                  "Configuration - ReadNodes",
                  new Exception("Required attributes missing"),
                  "ReadNodes",
                  141);
                continue;
              }

              // Becomes the owner of the checks read by the recursive call below.
              Configuration.currentConf = new Configuration(refAttribute, transAttribute, node.ChildNodes.Count);
              // Hashtable.Add throws on a key already present, and that exception is not caught,
              // so it ends Init. Each reference and transaction pair may therefore appear only
              // once.
              Configuration.instances.Add(Configuration.currentConf.Key, Configuration.currentConf);
              Configuration.ReadNodes(node.ChildNodes);
              break;

            case Configuration.NodeCheck:
              // Add runs before the recursion, so currentNode is already the fresh list when this
              // check's collects children are read.
              Configuration.currentConf?.Add(node);
              Configuration.ReadNodes(node.ChildNodes);
              break;

            // Appends to the list of the check read last; an unknown name is stored as
            // UnexpectedError.
            case Configuration.NodeCollects:
              string nameAttr = node.Attributes[Configuration.AttName]?.Value;

              if (nameAttr == null)
              {
                log.Error(
                  null,
                  "Configuration - ReadNodes",
                  new Exception("Required attribute 'name' missing"),
                  "ReadNodes",
                  159);
                continue;
              }
              Configuration.currentNode?.Add(Configuration.GetValidatingError(nameAttr));
              break;

            // Other elements, including the validation root, are only descended into.
            default:
              Configuration.ReadNodes(node.ChildNodes);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Type.GetType searches this assembly and the core library unless the name is
    /// assembly-qualified. A public constructor taking exactly ISession, IBabelSessionService,
    /// IDialogService, IBabelResourceManager and ILoggingService, in that order, is preferred;
    /// otherwise the public parameterless one is used.
    /// </summary>
    private static object TryCreateInstanceWithParameter(string classAttr)
    {
      Type type = Type.GetType(classAttr);

      // Überprüfen, ob der Typ existiert
      if (type == null)
      {
        throw new InvalidOperationException($"Type '{classAttr}' could not be found.");
      }

      // Auflösen benötigter Controls
      IBabelResourceManager resManager = DIRegistration.Container.Resolve<IBabelResourceManager>();
      // The session is fetched at load time, so a handler built with it keeps the session that was
      // current when Init ran. All five services are resolved before any constructor check, so a
      // failed resolution throws even for a type that has a parameterless constructor.
      ISession session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
      IBabelSessionService service = DIRegistration.Container.Resolve<IBabelSessionService>();
      ILoggingService logger = DIRegistration.Container.Resolve<ILoggingService>();
      IDialogService dialogService = DIRegistration.Container.Resolve<IDialogService>();

      // Konstruktor suchen, der die erforderlichen Parameter hat
      var constructorWithParameters = type.GetConstructor(new Type[] { typeof(ISession), typeof(IBabelSessionService), typeof(IDialogService), typeof(IBabelResourceManager), typeof(ILoggingService) });

      if (constructorWithParameters != null)
      {
        return Activator.CreateInstance(
          type, 
          new object[] {session, service, dialogService, resManager, logger }); // Instanzieren mit Argumenten
      }

      // Alternativ: Standardkonstruktor verwenden
      var defaultConstructor = type.GetConstructor(Type.EmptyTypes);
      if (defaultConstructor != null)
      {
        return Activator.CreateInstance(type);
      }

      // Wenn kein geeigneter Konstruktor vorhanden ist, Fehler werfen
      string availableConstructors = string.Join(Environment.NewLine, type.GetConstructors().Select(c => c.ToString()));
      throw new MissingMethodException($"The type '{classAttr}' does not have a suitable constructor. Available constructors:{Environment.NewLine}{availableConstructors}");
    }

    /// <summary>
    /// Looks up a field of ValidatingError with exactly this name and reads it as a static value. A
    /// name with no such field, or a lookup that throws, yields UnexpectedError.
    /// </summary>
    private static ValidatingError GetValidatingError(string name)
    {
      FieldInfo fieldInfo = null;

      try
      {
        fieldInfo = typeof(ValidatingError).GetField(name);
      }
      catch (Exception ex)
      {
        log.Error(null, "Configuration - GetValidatingError", ex, "GetValidatingError", 243);
      }

      return fieldInfo != null
        ? (ValidatingError) fieldInfo.GetValue(null) 
        : ValidatingError.UnexpectedError;
    }

    /// <summary>
    /// Reads one check element of the current configuration. position is 1-based: position "3"
    /// stores the named error in errors[2]. A position of 0, or one above the configuration's child
    /// node count, throws IndexOutOfRangeException, which is not caught and ends Init.
    /// </summary>
    private void Add(XmlNode node)
    {
      if (node == null)
      {
        return;
      }

      // Reset before the attribute check, so collects under a rejected check go to a fresh list
      // rather than to the previous check's list.
      Configuration.currentNode = new List<ValidatingError>();
      string position = node.Attributes?[Configuration.AttPosition]?.Value;
      string name = node.Attributes?[Configuration.AttName]?.Value;

      if (position == null || name == null)
      {
        log.Error(
          null,
          "Configuration - Add",
          new Exception("Required attributes missing"),
          "Add",
          262);
        return;
      }

      // A non-numeric position is logged, but the check's collected list is still recorded below.
      if (Int32.TryParse(position, out int pos))
      {
        this.errors[pos - 1] = Configuration.GetValidatingError(name);
      }
      else
      {
        log.Error(
          null,
          "Configuration - Add",
          new Exception("Invalid position attribute"),
          "Add",
          272);
      }

      // Stores the list while it is still empty; the caller's recursion fills it afterwards. Two
      // checks with the same name in one configuration make Hashtable.Add throw, which ends Init.
      if (node.ChildNodes.Count > 0)
      {
        this.collectedErrors.Add(Configuration.GetValidatingError(name), Configuration.currentNode);
      }
    }

    /// <summary>
    /// A string is used directly as the reference name. Any other object contributes its runtime
    /// type's full name, so a Cylinder gives "Vallalor.Babel.BO.Cylinder#&lt;transaction&gt;". A
    /// null reference gives "#&lt;transaction&gt;", the transaction-wide fallback key.
    /// </summary>
    private static string GetKey(object reference, Transactions transaction)
    {
      switch (reference)
      {
        case string s:
          return s + "#" + transaction.ToString();
        default:
          return reference?.GetType().ToString() + "#" + transaction.ToString();
      }

    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Tries the exact key, then "#transaction", then "#". For a Cylinder and a transaction T, the
    /// keys tried are "Vallalor.Babel.BO.Cylinder#T", "#T" and "#". When none exists, the Hashtable
    /// indexer returns null.
    /// </summary>
    public static Configuration GetInstance(object reference, Transactions transaction)
    {
      string key = Configuration.GetKey(reference, transaction);

      if (Configuration.instances.ContainsKey(key))
      {
        return Configuration.instances[key] as Configuration;
      }
      else if (Configuration.instances.ContainsKey("#" + transaction.ToString()))
      {
        return Configuration.instances["#" + transaction.ToString()] as Configuration;
      }
      else
      {
        return Configuration.instances["#"] as Configuration;
      }
    }

    /// <summary>
    /// Applies the same fallback as GetInstance but independently, so the handler and its
    /// configuration may come from different levels. Handler objects are shared, so each call
    /// overwrites the Configuration of the one it returns. Returns null when no entry matches or
    /// the entry is not an IValidationErrorHandler.
    /// </summary>
    public static IValidationErrorHandler GetHandler(object reference, Transactions transaction)
    {
      IValidationErrorHandler eHandler;
      string key = Configuration.GetKey(reference, transaction);

      if (Configuration.handler.ContainsKey(key))
      {
        eHandler = Configuration.handler[key] as IValidationErrorHandler;
      }
      else if (Configuration.handler.ContainsKey("#" + transaction.ToString()))
      {
        eHandler = Configuration.handler["#" + transaction.ToString()] as IValidationErrorHandler;
      }
      else
      {
        eHandler = Configuration.handler["#"] as IValidationErrorHandler;
      }

      if (eHandler != null)
      {
        eHandler.Configuration = Configuration.GetInstance(reference, transaction);
      }

      return eHandler;
    }

    /// <summary>
    /// True only when the check for this error had child nodes.
    /// </summary>
    public virtual bool Collects(ValidatingError error)
    {
      return this.collectedErrors != null && this.collectedErrors.ContainsKey(error);
    }

    /// <summary>
    /// Returns a new array copied from the stored list, or an empty array when the error collects
    /// nothing. A failure is logged and also gives an empty array.
    /// </summary>
    public virtual ValidatingError[] GetCollected(ValidatingError error)
    {
      try
      {
        return this.collectedErrors != null && this.collectedErrors.ContainsKey(error)
          ? ((List<ValidatingError>)(this.collectedErrors[error])).ToArray()
          : new ValidatingError[] { };
      }
      catch (Exception ex)
      {
        log.Error(null, "Configuration - GetCollected", ex, "GetCollected", 349);
        return new ValidatingError[] { };
      }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the stored array itself, ordered by position.
    /// </summary>
    public virtual ValidatingError[] Errors => this.errors;

    #endregion
  }
}
