/*
 * Loads the language table from an embedded XML resource. When the resource is missing or lacks
 * any expected code, it builds a fixed default table instead. It keeps two maps keyed by each
 * entry's text code: one to a CultureInfo and one to a connector string. The constructor reads the
 * table, then falls back to the default language if the chosen code has no connector. Setting
 * ActiveLanguage reloads the document, writes the new code into its active node and saves it to a
 * file named after the resource. ActualCultureInfo and ActualConnector read through the active
 * code.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Vallalor.Babel;
using Vallalor.Babel.Config;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using System.Resources;
using System.IO;
using System.Text;

namespace PellaLix.Config
{
    public class Languages : ILanguages
    {
        /// <summary>
        /// Resources are matched by how their names end, so any embedded resource whose full name
        /// ends with this string is used. The same string is also the relative file path that
        /// CreateConfigFile and the ActiveLanguage setter write to.
        /// </summary>
        public const string configNameFileName = "PellaLix.Raw.ControlConfig.xml";

        #region fields
        private static string nodeNameLang = "lang";
        private static string nodeNameActive = "active";
        private static string attributeText = "text";
        private static string attributeCulture = "culture";
        private static string attributeConnector = "connector";

        /// <summary>
        /// The lock is static, so writes to ActiveLanguage are serialized across all instances,
        /// which all write the same file.
        /// </summary>
        private static readonly object syncroot = new object();
        /// <summary>
        /// Both maps are keyed by the text attribute, e.g. "AT" or "SR". The connectors map also
        /// decides whether a code is kept as the active language at startup.
        /// </summary>
        private Dictionary<string, string> connectors = new Dictionary<string, string>();
        private Dictionary<string, CultureInfo> cultures = new Dictionary<string, CultureInfo>();
        private string activeLanguage;
        private ILoggingService log;

        private const string defaultLanguage = "EN";
        #endregion fields
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="global::PellaLix.Config.Languages"/> class.
        /// </summary>
        /// <param name="log">Log.</param>
        [Inject]
        public Languages(ILoggingService log)
        {
            // determine default language from phone settings
            var currentCulture = CultureInfo.CurrentCulture;

            // The starting language is the device culture's two-letter code in upper case, e.g.
            // "de" becomes "DE", or the default when that key is not listed; the file's active
            // node is never read back here.
            this.activeLanguage = !string.IsNullOrEmpty(currentCulture.TwoLetterISOLanguageName) ? currentCulture.TwoLetterISOLanguageName.ToUpper() : Languages.defaultLanguage;
            // The log is assigned before loading because CreateConfigFile and ReadNodes both log
            // through it.
            this.log = log;
            XDocument doc = LoadConfigDocument();

            if (doc?.Root != null)
            {
                // Descendants returns every element below the root, not only direct children, so
                // lang nodes nested under languages are found. Other elements, such as active, are
                // skipped by ReadNodes.
                var nodeLanguages = doc.Root.Descendants();

                ReadNodes(nodeLanguages, true);
            }

            // Example: a device culture of "ja" gives "JA", which has no connector entry, so EN is
            // used instead.
            if (!this.connectors.ContainsKey(this.activeLanguage))
            {
                this.activeLanguage = Languages.defaultLanguage;
            }
        }

        private XDocument LoadConfigDocument()
        {
            XDocument doc;
            // Two failures land in this one catch: a resource name that is not found
            // (GetConfigFile throws) and a null stream. Both fall back to the generated default
            // table. Other load errors, such as malformed XML, propagate to the caller.
            try
            {
                var configFile = GetConfigFile();

                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(configFile))
                {
                    if (stream == null)
                    {
                        throw new FileNotFoundException($"Resource stream could not be loaded: {configFile}");
                    }

                    doc = XDocument.Load(stream);
                }
            }
            catch (FileNotFoundException)
            {
                doc = CreateConfigFile();
            }
            return doc;
        }

        /// <summary>
        /// Compares the name against a fixed list using an exact, case-sensitive match, so "de"
        /// gives false and "DE" gives true. This list is separate from the language table and
        /// differs from it: it has DE-AT and SR-LATN but no AT.
        /// </summary>
        public static bool IsLanguageFolderName(string name)
        {
            HashSet<string> knownLanuageFoldersinCulture = new HashSet<string>()
            {
                "DE",
                defaultLanguage,
                "CS",
                "FR",
                "HR",
                "HU",
                "IT",
                "NL",
                "PL",
                "SK",
                "SL",
                "DE-AT",
                "RO",
                "ES",
                "SR-LATN",
                "SR",
                "PT",
                "BG"
            };
            return knownLanuageFoldersinCulture.Contains(name);
        }
        public CultureInfo GetCultureInfo(string language)
        {
            CultureInfo cultureInfo;
            // An unknown code gives a new EN culture rather than an error.
            if (!this.cultures.TryGetValue(language, out cultureInfo))
            {
                return new CultureInfo(Languages.defaultLanguage);
            }

            return cultureInfo;
        }

        public string GetSapConnector(string isoLanguage)
        {
            string
             sapCultureLanguage;
            string lang = isoLanguage.ToUpper();
            // Works from the code alone, without the connectors map. SR and SR-LATN, in any letter
            // case, give SH; every other code is returned upper-cased, e.g. "pt" gives "PT".
            switch (lang)
            {
                case "SR-LATN":
                case "SR":
                    sapCultureLanguage = "SH";
                    break;

                default:
                    {
                        sapCultureLanguage = isoLanguage.ToUpper();
                        break;
                    }
            }
            return sapCultureLanguage;
        }

        public virtual string GetConfigFile()
        {
            // Being virtual, this method can be overridden to pick another resource. Here the
            // first manifest resource whose name ends with the file name wins.
            var res = Assembly.GetExecutingAssembly().GetManifestResourceNames()
    .FirstOrDefault(str => str.EndsWith(configNameFileName));

            if (res == null)
                throw new FileNotFoundException($"Resource not found: {configNameFileName}");

            return res;

        }

        public XDocument CreateConfigFile()
        {
            // Builds seventeen lang entries plus an active node. During construction
            // activeLanguage is already set from the device culture, so that code is written; DE
            // is used only when it is null. AT maps to culture de-at with connector de, and SR to
            // culture sr with connector sh.
            XDocument doc = new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                new XElement("babel",
                    new XElement("languages",
                        // Gerrmany
                        CreateLanguageElement("DE", "de", "de"),
                        // United States
                        CreateLanguageElement(Languages.defaultLanguage, "en", "en"),
                        // France
                        CreateLanguageElement("FR", "fr", "fr"),
                        // Italy
                        CreateLanguageElement("IT", "it", "it"),
                        // Netherland
                        CreateLanguageElement("NL", "nl", "nl"),

                        // Austria
                        CreateLanguageElement("AT", "de-at", "de"),
                        // Slovakia
                        CreateLanguageElement("SK", "sk", "sk"),
                        // Croatia
                        CreateLanguageElement("HR", "hr", "hr"),
                        // Czech Republic
                        CreateLanguageElement("CS", "cs", "cs"),
                        // Poland
                        CreateLanguageElement("PL", "pl", "pl"),
                        // Hungary
                        CreateLanguageElement("HU", "hu", "hu"),
                        // Slovenia
                        CreateLanguageElement("SL", "sl", "sl"),

                        //FOR BABEL V2.x EU
                        // Romania
                        CreateLanguageElement("RO", "ro", "ro"),
                        // Spain
                        CreateLanguageElement("ES", "es", "es"),

                        //FOR BABEL V3.0 EU
                        // Serbia
                        CreateLanguageElement("SR", "sr", "sh"),
                        // Portugal
                        CreateLanguageElement("PT", "pt", "pt"),
                        // Bulgarian
                        CreateLanguageElement("BG", "bg", "bg"),
                        new XElement(Languages.nodeNameActive,
                            this.activeLanguage != null ? this.activeLanguage : "DE"

                        )
                    )
                )
            );
            try
            {

                // The file is saved relative to the current working directory. A failure is only
                // logged, and the in-memory document is still returned.
                doc.Save(Languages.configNameFileName);
            }
            catch
            {

                this.log.Debug(this, "Can't save language file");
            }

            return doc;
        }

        private XElement CreateLanguageElement(string text, string culture, string connector)
        {
            return new XElement(Languages.nodeNameLang,
                    new XAttribute(Languages.attributeText, text),
                    new XAttribute(Languages.attributeCulture, culture),
                    new XAttribute(Languages.attributeConnector, connector)
                );
        }

        private void ReadNodes(IEnumerable<XElement> nodes, bool checkListComplete)
        {
            try
            {

                // Every lang element is read into both maps. A repeated text code overwrites the
                // earlier entry.
                foreach (var node in nodes)
                {
                    if (node.Name.LocalName == Languages.nodeNameLang)
                    {
                        // A lang element with a missing attribute, or an unknown culture name,
                        // throws here; the catch below logs the error and rethrows it.
                        this.cultures[node.Attribute(Languages.attributeText).Value] = new CultureInfo(node.Attribute(Languages.attributeCulture).Value);
                        this.connectors[node.Attribute(Languages.attributeText).Value] = node.Attribute(Languages.attributeConnector).Value;
                    }
                }

                // If any expected code is absent, the default document is generated and saved,
                // both maps are cleared, and the default nodes are read again. That second read
                // passes false, so the replacement happens at most once.
                if (checkListComplete && !this.AllLanguagesAvailable())
                {
                    var doc = CreateConfigFile();

                    // clear all
                    this.cultures.Clear();
                    this.connectors.Clear();

                    this.ReadNodes(doc.Root.Descendants(), false);
                }
            }
            catch (System.Exception ex)
            {
                this.log.Error(this, "ReadNodes Languages", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Alls languages available.
        /// </summary>
        /// <returns><c>true</c>, if languages available was alled, <c>false</c> otherwise.</returns>
        private bool AllLanguagesAvailable()
        {
            // All seventeen codes of the default table must be present as culture keys. Extra
            // codes from the file are kept.
            return new[] { "DE", Languages.defaultLanguage, "CS", "FR", "HR", "HU", "IT", "NL", "PL", "SK", "SL",
                "AT",
                "RO", "ES", "SR" /*SERBIAN*/, "PT" /*PORTUGUESE*/, "BG" /*BULGARIAN*/ }
                         .All(lang => this.cultures.ContainsKey(lang));
        }


        public List<string> Langs
        {
            get
            {
                // Codes are sorted with the default string comparer, which orders them
                // culture-sensitively.
                return this.cultures.Keys.OrderBy(lang => lang).ToList();
            }
        }



        public string ActiveLanguage
        {
            get
            {
                return this.activeLanguage;
            }
            set
            {
                // The new code is stored without being checked against the table.
                lock (Languages.syncroot)
                {
                    this.activeLanguage = value;

                    // The document is reloaded from the embedded resource, or regenerated, each
                    // time, not read back from the saved file. The saved file is therefore that
                    // document with only the active node changed.
                    XDocument doc = this.LoadConfigDocument();

                    // If the document has no active node, the file is still written, just without
                    // the new code.
                    var activeNode = doc.Root.Descendants(Languages.nodeNameActive).FirstOrDefault();

                    if (activeNode != null)
                    {
                        activeNode.Value = this.activeLanguage;
                    }

                    // XmlWriter.Create overwrites the file at the relative path. An I/O error here
                    // propagates out of the setter after activeLanguage has already changed.
                    using (var xmlWriter = XmlWriter.Create(Languages.configNameFileName, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 }))
                    {
                        doc.WriteTo(xmlWriter);
                    }

                }
            }
        }

        /// <summary>
        /// Gets the actual culture info.
        /// </summary>
        /// <value>The actual culture info.</value>
        public CultureInfo ActualCultureInfo
        {
            get
            {
                // Goes through GetCultureInfo, so an active code missing from the table yields EN.
                return this.GetCultureInfo(this.activeLanguage);
            }
        }

        public string ActualConnector
        {
            get
            {
                // Indexes the map directly, so an active code without a connector entry throws
                // KeyNotFoundException.
                return this.connectors[this.activeLanguage];
            }
        }
        #endregion properties BLOCK END
    }
}
