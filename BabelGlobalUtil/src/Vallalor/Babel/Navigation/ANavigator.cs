/*
 * Builds a navigation graph from an embedded XML resource: named mappings hold allowed targets and
 * back nodes, and views refer to mappings by name. CreateNavigation must fill viewDefs and
 * mappings before FindViewDefName, SetView, SetAction or Call can find anything. SetView and
 * SetAction set the current viewDef, SetView also pushes an entry onto the shared HistoryStack,
 * and Call checks that a move from the current view is allowed. Subclasses supply the
 * platform-specific navigation members declared abstract at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using System.Xml;

namespace Vallalor.Babel.Navigation
{
    public abstract class ANavigator : INavigator
    {
        /// <summary>
        /// Keyed by the view's name attribute, which is an empty string when the attribute is
        /// missing.
        /// </summary>
        protected Dictionary<string, ViewDefinition> viewDefs = new Dictionary<string, ViewDefinition>();
        private const string _ATTAction = "action";
        private const string _ATTClass = "class";
        private const string _ATTKey = "key";
        private const string _ATTName = "name";
        private const string _ATTEntry = "entry";
        private const string _TAGNavigation = "navigation";
        private const string _TAGSection = "section";
        private const string _TAGMapping = "mapping";
        private const string _TAGBacknode = "backnode";
        private const string _TAGTarget = "target";
        private const string _TAGView = "view";
        /// <summary>
        /// Cache from view name to action string, filled lazily by SetAction and emptied by Reset.
        /// </summary>
        protected Dictionary<string, string> actions = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by mapping name. A duplicate name makes Dictionary.Add throw inside the try of
        /// CreateNavigation, so parsing stops and keeps only the entries added before it.
        /// </summary>
        protected Dictionary<string, Mapping> mappings = new Dictionary<string, Mapping>();

        /// <summary>
        /// HistoryStack.instance is a static object, so every navigator pushes to and clears the
        /// same stack.
        /// </summary>
        protected HistoryStack historyStack = HistoryStack.instance;

        protected const string version0 = "V0";
        protected ILoggingService? logging;
        protected ViewDefinition? viewDef;
        protected string? action;
        protected bool sessionBroken;
        protected string? entry;
        protected IBabelResourceManager? manager = null;
        protected IUIDispatcherService? uiDispatcherService = null;

        protected ANavigator(IBabelResourceManager manager, IUIDispatcherService uIDispatcherService, ILoggingService logging)
        {
            this.manager = manager;
            this.uiDispatcherService = uIDispatcherService;
            this.logging = logging;
        }

        /// <summary>
        /// A null assembly or a missing resource gives a null stream, and the FileNotFoundException
        /// then reaches the caller. Every exception raised after the stream is open, including the
        /// "Can't parse" one, is caught below and only logged.
        /// </summary>
        public void CreateNavigation(Assembly? assembly, string resourceName = "BabelGlobalUtil.Resources.Raw.navigation.xml")
        {
            using (Stream? stream = assembly?.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("navigation.xml was not found in the specified resource path.");
                }

                try
                {
                    // Erstellen Sie ein neues XmlDocument-Objekt.
                    XmlDocument xmlDoc = new XmlDocument();

                    xmlDoc.Load(stream);

                    XmlNode? root = xmlDoc.SelectSingleNode($"/{_TAGNavigation}");
                    XmlNodeList? nodes = xmlDoc.SelectNodes($"/{_TAGNavigation}/{_TAGSection}/{_TAGMapping}");
                    // The document needs a navigation root with at least one section/mapping
                    // element. Otherwise, nothing is added.
                    if (root == null || nodes == null || nodes.Count == 0)
                    {
                        throw new FileNotFoundException("Can't parse xml file");
                    }
                    foreach (XmlNode node in nodes)
                    {
                        Mapping mapping = new Mapping(node.Attributes?[_ATTName]?.Value ?? string.Empty);
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            // Element names are compared ordinally and case-sensitively. Child
                            // elements other than target and backnode are ignored.
                            if (childNode.Name.Equals(_TAGTarget))
                            {
                                mapping.Targets.Add(new Target(childNode.Attributes?[_ATTName]?.Value ?? string.Empty, childNode.Attributes?[_ATTClass]?.Value ?? string.Empty, childNode.Attributes?[_ATTKey]?.Value ?? string.Empty));
                            }
                            else if (childNode.Name.Equals(_TAGBacknode))
                            {
                                // A backnode is stored both as a Target, so IsValidTarget accepts
                                // it as a move, and as a Backnode, which SetView later copies into
                                // the history entry.
                                mapping.Targets.Add(new Target(childNode.Attributes?[_ATTName]?.Value ?? string.Empty, childNode.Attributes?[_ATTClass]?.Value ?? string.Empty, childNode.Attributes?[_ATTKey]?.Value ?? string.Empty));
                                mapping.Backnodes.Add(new Backnode(childNode.Attributes?[_ATTName]?.Value ?? string.Empty));
                            }
                        }
                        mappings.Add(mapping.Name, mapping);
                    }
                    // Views are read only after every mapping, so a view may refer to a mapping
                    // declared in any section.
                    nodes = xmlDoc.SelectNodes($"/{_TAGNavigation}/{_TAGSection}/{_TAGView}");
                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            ViewDefinition viewDefinition = new ViewDefinition(node.Attributes?[_ATTName]?.Value ?? string.Empty, node.Attributes?[_ATTClass]?.Value ?? string.Empty, node.Attributes?[_ATTAction]?.Value ?? string.Empty);
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                if (childNode.Name.Equals(_TAGMapping))
                                {
                                    var mappingName = childNode.Attributes?[_ATTName]?.Value ?? string.Empty;
                                    // A mapping name that was never declared is skipped without a
                                    // message.
                                    if (mappings.ContainsKey(mappingName))
                                    {
                                        viewDefinition.Mappings.Add(mappings[mappingName]);
                                    }
                                }
                            }
                            viewDefs.Add(viewDefinition.Name, viewDefinition);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logging.Error(this, "Error parsing XML Navigation", ex);
                }
            }
        }

        public virtual bool IsInNavigationStack(string viewName)
        {
            return true;
        }

        /// <summary>
        /// Resolves either a class name or a view name to the view's key. Class names are tried
        /// first, in dictionary enumeration order. Example: with a view "Home" of class "HomePage",
        /// both "HomePage" and "Home" return "Home", while "Other" throws
        /// InvalidOperationException. An empty name returns an empty string.
        /// </summary>
        protected string? FindViewDefName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            var matchingKey = viewDefs
                .Where(pair => pair.Value.ClassName == name)
                .Select(pair => pair.Key)
                .FirstOrDefault();

            if (matchingKey == null)
            {
                if (viewDefs.ContainsKey(name))
                {
                    matchingKey = name;
                }
                else
                {
                    logging?.Debug(this, "No matching key or value found in viewDefs.");
                    throw new InvalidOperationException("No matching key or value found in viewDefs.");
                }
            }
            return matchingKey;
        }

        /// <summary>
        /// nextView must be a key of viewDefs, or the indexer throws KeyNotFoundException. The back
        /// nodes of all the view's mappings are gathered in mapping order into one history entry.
        /// </summary>
        protected void SetView(string nextView)
        {
            this.viewDef = viewDefs[nextView];
            List<Backnode> backnodes = new List<Backnode>();
            foreach (Mapping mapping in viewDef.Mappings)
            {
                foreach (Backnode backnode in mapping.Backnodes)
                {
                    backnodes.Add(backnode);
                }
            }
            historyStack.Add(new HistoryEntry(viewDef.Name, backnodes));
        }

        /// <summary>
        /// On a cache hit only action changes. On a miss, viewDef is also replaced and the view's
        /// action is cached. An unknown view name is logged, and action keeps its previous value.
        /// </summary>
        protected void SetAction(string nextView)
        {
            try
            {
                action = actions[nextView];
            }
            catch (KeyNotFoundException)
            {
                try
                {
                    viewDef = viewDefs[nextView];
                    // Views parsed from XML get an empty string rather than null for a missing
                    // action, so they are always cached.
                    action = viewDefs[nextView]?.Action;
                    if (action != null)
                    {
                        actions.Add(nextView, action);
                    }
                }
                catch (Exception ex)
                {
                    logging.Error(this, "Navigator.SetAction: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Requires a current viewDef and an unbroken session, and throws otherwise. A move whose
        /// name is not a target of any of the current view's mappings queues a warning dialog,
        /// formatted with the current and next view names, and then calls ExitApplication.
        /// </summary>
        public virtual async Task Call(string nextView, IDictionary<string, object>? parameters = null)
        {
            if (viewDef == null || nextView == null)
            {
                logging.Debug(this, "viewDef or nextView is null");
                throw new Exception("viewDef or nextView is null");
            }
            if (sessionBroken)
            {
                logging.Debug(this, "Session is brocken");
                throw new Exception("Session is brocken");
            }
            if (!viewDef.IsValidTarget(nextView))
            {
                // The ERROR_INVALID_MOVE resource string is used as a format with {0} for the
                // current view and {1} for the requested view.
                var msg = manager.GetString("ERROR_INVALID_MOVE");
                logging.Debug(this, msg + viewDef.Name + " " + nextView);
                await DIRegistration.Container.Resolve<IDialogService>().QueueDialog(IDialogService.DialogType.Warn, null, string.Format(msg, viewDef.Name, nextView), null, null, false);
                ExitApplication();
            }
        }

        /// <summary>
        /// Only a change counts, so the login page is opened once when the value goes from false to
        /// true. Setting true again does nothing.
        /// </summary>
        public bool SessionBroken
        {
            set
            {
                if (sessionBroken != value)
                {
                    sessionBroken = value;

                    if (sessionBroken)
                    {
                        NavigateToLoginPage();
                    }
                }
            }
            get
            {
                return sessionBroken;
            }
        }

        /// <summary>
        /// Clears the current view, the action cache, the shared history and the broken flag, but
        /// keeps viewDefs and mappings, so the parsed graph stays usable.
        /// </summary>
        public virtual void Reset()
        {
            viewDef = null;
            action = null;
            actions.Clear();
            historyStack.Clear();
            sessionBroken = false;
        }

        /// <summary>
        /// Platform-specific navigation, history and modal handling that derived navigators must
        /// implement.
        /// </summary>
        public abstract void SetMark();
        public abstract void BackToLastMark();
        public abstract bool HasReturnMark();
        public abstract void HistoryStepBack();
        public abstract void FirstCall();
        public abstract void OnBackButtonPressed();
        public abstract void SendBackButtonPressed();
        protected abstract void NavigateToLoginPage();
        public abstract Task NavigateToModalView(object view);
        public abstract Task CloseModalView(bool closeSpinner = false);
        public abstract bool IsDialogInNavigationActive();
        public abstract void ExitApplication();
        public abstract string GetCurrentView();
        public abstract int GetStackCount();
        public abstract object? CurrentView { get; }
    }
}
