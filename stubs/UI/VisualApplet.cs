// Stand-in for the product's Welririx.UI.Web applet framework: the applet that drives a view,
// its state, components, views, commands, message boxes and child applets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    /// <summary>The context of the event being handled.</summary>
    public class VisualContext
    {
        /// <summary>Decorated name of the control that raised the event.</summary>
        public string SourceID { get; set; }

        /// <summary>Every posted control value by decorated name.</summary>
        public IDictionary ControlValues { get; set; } = new Hashtable();
    }

    /// <summary>A view loaded into a container or tab page, rebuilt on every request.</summary>
    [Serializable]
    public class ViewEntry
    {
        public string ContainerId;
        public string TabPageId;
        public string TabTitle;
        public string TabMethod;
        public string AscxPath;
    }

    /// <summary>What the page keeps of one control between requests.</summary>
    [Serializable]
    public class ControlState
    {
        public object Value;
        public bool? Enabled;
        public bool? Required;
        public bool? Visible;
        public string LabelText;
        public List<DropDownItem> Items;
    }

    /// <summary>A message box waiting to be shown.</summary>
    public class PendingMessage
    {
        public string Title;
        public string Text;
        public bool IsQuestion;
        public EventDelegate Callback;
    }

    /// <summary>
    /// Base of every applet: keeps its components, state and views in the session, and talks to
    /// the page that shows it.
    /// </summary>
    public abstract class VisualApplet
    {
        #region Fields
        private const string m_SESSIONKEY = "Welririx.Applets";
        private static int m_iNextId = 1;

        private readonly Hashtable m_State = new Hashtable();
        internal readonly List<ViewEntry> Views = new List<ViewEntry>();
        internal readonly Dictionary<string, ControlState> ControlStates = new Dictionary<string, ControlState>();
        internal readonly Dictionary<string, GridState> GridStates = new Dictionary<string, GridState>();
        internal readonly List<Command> Commands = new List<Command>();
        internal readonly List<Action<Welririx.UI.Web.Controls.Page>> Rebuilders = new List<Action<Welririx.UI.Web.Controls.Page>>();
        internal PendingMessage Message;
        internal EventDelegate PendingCallback;
        internal object[] PendingArgs;
        internal string Redirect;
        internal bool InitialLoadDone;
        internal string LastError;
        #endregion

        #region Identity
        public int AppletId { get; private set; }
        public VisualApplet Parent { get; private set; }
        internal EventDelegate OnClose;
        public ComponentList CompList { get; } = new ComponentList();
        public User CurrentUser { get { return User.Current; } }
        public VisualContext VContext { get; internal set; } = new VisualContext();
        public string ViewUrl { get; private set; }
        public string ViewTitle { get; private set; }

        /// <summary>The page showing this applet during the current request.</summary>
        public Welririx.UI.Web.Controls.Page Page { get; internal set; }

        /// <summary>The application root, where the views are.</summary>
        protected string PagePath
        {
            get
            {
                string sRoot = HttpRuntime.AppDomainAppVirtualPath ?? "/";
                return sRoot.TrimEnd('/');
            }
        }

        protected virtual string PageUrl { get { return null; } }
        #endregion

        #region Registry
        private static Dictionary<int, VisualApplet> Registry
        {
            get
            {
                HttpSessionState objSession = HttpContext.Current == null ? null : HttpContext.Current.Session;
                if (objSession == null)
                {
                    return m_Detached;
                }
                Dictionary<int, VisualApplet> objApplets = objSession[m_SESSIONKEY] as Dictionary<int, VisualApplet>;
                if (objApplets == null)
                {
                    objApplets = new Dictionary<int, VisualApplet>();
                    objSession[m_SESSIONKEY] = objApplets;
                }
                return objApplets;
            }
        }

        private static readonly Dictionary<int, VisualApplet> m_Detached = new Dictionary<int, VisualApplet>();

        /// <summary>The applet of this session with that id, or null.</summary>
        public static VisualApplet Find(int p_iAppletId)
        {
            VisualApplet objApplet;
            return Registry.TryGetValue(p_iAppletId, out objApplet) ? objApplet : null;
        }

        /// <summary>Creates the applet by moniker and runs SetDefaultValues; null when there is no such applet.</summary>
        public static VisualApplet Create(string p_sMoniker, VisualApplet p_objParent)
        {
            VisualApplet objApplet = ServerApplication.NewComponent(p_sMoniker, User.Current) as VisualApplet;
            if (objApplet != null)
            {
                objApplet.AppletId = System.Threading.Interlocked.Increment(ref m_iNextId);
                objApplet.Parent = p_objParent;
                Registry[objApplet.AppletId] = objApplet;
                objApplet.LastError = ShowFailure(objApplet.SetDefaultValues());
            }
            return objApplet;
        }

        /// <summary>Runs the public InitView overload that fits the arguments.</summary>
        public Result StartView(object[] p_arArgs)
        {
            p_arArgs = p_arArgs ?? new object[0];
            MethodInfo objBest = null;
            object[] arCall = null;
            foreach (MethodInfo objMethod in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "InitView"))
            {
                object[] arFit = Fit(objMethod.GetParameters(), p_arArgs);
                if (arFit != null && (objBest == null || objMethod.DeclaringType.IsSubclassOf(objBest.DeclaringType) || IsParams(objBest) && !IsParams(objMethod)))
                {
                    objBest = objMethod;
                    arCall = arFit;
                }
            }
            return objBest == null ? InitView() : (Result)objBest.Invoke(this, arCall);
        }

        private static bool IsParams(MethodInfo p_objMethod)
        {
            ParameterInfo[] arParams = p_objMethod.GetParameters();
            return arParams.Length > 0 && arParams[arParams.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
        }

        /// <summary>The arguments arranged for the parameters, or null when they don't fit.</summary>
        internal static object[] Fit(ParameterInfo[] p_arParams, object[] p_arArgs)
        {
            if (p_arParams.Length == 1 && p_arParams[0].IsDefined(typeof(ParamArrayAttribute), false))
            {
                return new object[] { p_arArgs };
            }
            if (p_arParams.Length != p_arArgs.Length)
            {
                return null;
            }
            object[] arCall = new object[p_arArgs.Length];
            for (int i = 0; i < p_arArgs.Length; i++)
            {
                Type objType = p_arParams[i].ParameterType;
                object objArg = p_arArgs[i];
                if (objArg == null ? objType.IsValueType : !objType.IsInstanceOfType(objArg))
                {
                    return null;
                }
                arCall[i] = objArg;
            }
            return arCall;
        }
        #endregion

        #region Lifecycle (overridden by applets)
        protected virtual Result SetDefaultValues() { return Result.Success; }

        protected virtual void CleanUpStateSettings() { }

        public virtual Result InitView()
        {
            return SetViewPage(PageUrl);
        }

        public virtual Result InitView(object p_objKey)
        {
            return InitView();
        }

        protected virtual Result InitialLoad() { return Result.Success; }

        public virtual Result DefaultSaveRule() { return Result.Success; }

        /// <summary>The base clear rule: takes the validation texts off the view's controls.</summary>
        public virtual Result DefaultClearRule()
        {
            if (Page != null)
            {
                foreach (FieldControl objControl in Welririx.UI.Web.Controls.Page.Fields(Page))
                {
                    objControl.ValidationMessage = null;
                }
            }
            return Result.Success;
        }

        /// <summary>Runs InitialLoad once, on the first display of the view.</summary>
        internal Result RunInitialLoad()
        {
            InitialLoadDone = true;
            return InitialLoad();
        }
        #endregion

        #region Views
        public Result SetViewPage(string p_sUrl)
        {
            return SetViewPage(p_sUrl, false);
        }

        public Result SetViewPage(string p_sUrl, bool p_bPopup)
        {
            ViewUrl = p_sUrl;
            Redirect = ViewAddress;
            return Result.Success;
        }

        public Result OpenWindow(string p_sUrl, int p_iWidth, int p_iHeight)
        {
            return SetViewPage(p_sUrl);
        }

        /// <summary>Where the browser goes to see this applet's view.</summary>
        public string ViewAddress
        {
            get
            {
                if (string.IsNullOrEmpty(ViewUrl))
                {
                    return null;
                }
                string sRoot = PagePath + "/";
                return ViewUrl.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase)
                    ? ViewUrl + "?appletId=" + AppletId
                    : sRoot + "View.axd?appletId=" + AppletId;
            }
        }

        public Result SetViewTabTitle(string p_sTitle)
        {
            ViewTitle = p_sTitle;
            return Result.Success;
        }

        /// <summary>Loads the user control into the container, in place of what it held.</summary>
        public Result SwapView(string p_sContainerId, string p_sAscx)
        {
            Views.RemoveAll(v => v.ContainerId == p_sContainerId && v.TabPageId == null);
            ViewEntry objEntry = new ViewEntry { ContainerId = p_sContainerId, AscxPath = p_sAscx };
            Views.Add(objEntry);
            return Page == null ? Result.Success : Page.LoadView(objEntry);
        }

        /// <summary>Loads the user control into a tab page of the tab pane (the current page stays as it is).</summary>
        public Result FillTab(string p_sTabPane, string p_sTabPage, string p_sAscx)
        {
            string sPane = p_sTabPane.Split('$').Last();
            ViewEntry objEntry = new ViewEntry { ContainerId = sPane, TabPageId = p_sTabPage, AscxPath = p_sAscx };
            int iAt = Views.FindIndex(v => v.ContainerId == sPane && v.TabPageId == p_sTabPage && v.AscxPath != null);
            // A refilled tab keeps its place, before the views recorded inside it.
            if (iAt < 0)
            {
                Views.Add(objEntry);
            }
            else
            {
                Views[iAt] = objEntry;
            }
            return Page == null ? Result.Success : Page.LoadView(objEntry);
        }

        /// <summary>Records a tab page added at run time, so that the page adds it again.</summary>
        internal void RecordTabPage(string p_sTabPane, TabPage p_objPage)
        {
            if (!Views.Any(v => v.ContainerId == p_sTabPane && v.TabPageId == p_objPage.ID && v.AscxPath == null))
            {
                Views.Add(new ViewEntry { ContainerId = p_sTabPane, TabPageId = p_objPage.ID, TabTitle = p_objPage.Title, TabMethod = p_objPage.Method });
            }
        }

        public Control FindControl(string p_sId)
        {
            return Page == null ? null : Page.FindById(p_sId);
        }

        public string GetDecoratedName(string p_sId)
        {
            Control objControl = FindControl(p_sId);
            return objControl == null ? p_sId : objControl.UniqueID;
        }

        /// <summary>Closes this applet's view: a child goes back to its parent with no results.</summary>
        public Result CloseView()
        {
            return Close(null);
        }

        public Result CloseWindow()
        {
            return CloseView();
        }

        /// <summary>Closes the applet; the parent's close callback runs with the results when its view comes back.</summary>
        protected Result Close(object[] p_arResults)
        {
            CleanUpStateSettings();
            Registry.Remove(AppletId);
            if (Parent != null)
            {
                Parent.Message = Parent.Message ?? Message;
                Parent.PendingCallback = OnClose;
                Parent.PendingArgs = p_arResults ?? new object[0];
                Redirect = Parent.ViewAddress;
            }
            else
            {
                if (Message != null && HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    HttpContext.Current.Session["Welririx.Message"] = Message.Text;
                }
                Redirect = PagePath + "/";
            }
            return Result.Success;
        }

        /// <summary>Checks the required boxes of the view; a missing value is marked beside its box.</summary>
        public bool ValidatePageControls()
        {
            return Page == null || Page.ValidateRequired();
        }
        #endregion

        #region Components and state
        public object NewComponent(string p_sMoniker, User p_objUser)
        {
            return ServerApplication.NewComponent(p_sMoniker, p_objUser);
        }

        public T NewComponent<T>() where T : class
        {
            return ServerApplication.NewComponent<T>();
        }

        public void SaveStateValue(string p_sKey, object p_objValue) { m_State[p_sKey] = p_objValue; }

        public object GetStateValue(string p_sKey) { return m_State[p_sKey]; }

        public T GetStateValue<T>(string p_sKey)
        {
            object objValue = m_State[p_sKey];
            return objValue is T ? (T)objValue : default(T);
        }

        public void ClearStateValue(string p_sKey) { m_State.Remove(p_sKey); }
        #endregion

        #region Control values
        /// <summary>The value of the control whose decorated name contains the part: bool, text, value or GridState.</summary>
        public object GetControlValueContaining(string p_sPart)
        {
            FieldControl objControl = Page == null ? null : Page.FindContaining(p_sPart);
            if (objControl != null)
            {
                return objControl.CurrentValue;
            }
            string sKey = ControlStates.Keys.FirstOrDefault(k => k.Contains(p_sPart));
            return sKey == null ? null : ControlStates[sKey].Value;
        }

        public object GetControlValue(string p_sDecoratedName)
        {
            FieldControl objControl = Page == null ? null : Page.FindByName(p_sDecoratedName);
            if (objControl == null)
            {
                throw new ArgumentException("No control named " + p_sDecoratedName);
            }
            return objControl.CurrentValue;
        }

        public Result SetControlValueContaining(string p_sPart, object p_objValue)
        {
            FieldControl objControl = Page == null ? null : Page.FindContaining(p_sPart);
            return SetValue(objControl, p_sPart, p_objValue);
        }

        public Result SetControlValue(string p_sId, object p_objValue)
        {
            Control objControl = FindControl(p_sId);
            return SetValue(objControl as FieldControl, p_sId, p_objValue);
        }

        private Result SetValue(FieldControl p_objControl, string p_sName, object p_objValue)
        {
            if (p_objControl == null)
            {
                return new Result(this, 9001, ResultSeverity.Error, "Control " + p_sName + " not found");
            }
            p_objControl.Value = p_objValue;
            p_objControl.WriteBinding(CompList);
            return Result.Success;
        }
        #endregion

        #region Child applets and messages
        /// <summary>Opens the child applet with the arguments; its results reach the callback when it closes.</summary>
        public Result CallChildApplet(string p_sMoniker, EventDelegate p_objOnClose, params object[] p_arArgs)
        {
            VisualApplet objChild = Create(p_sMoniker, this);
            if (objChild == null)
            {
                return new Result(this, 9002, ResultSeverity.Error, "No applet " + p_sMoniker);
            }
            objChild.OnClose = p_objOnClose;
            Result result = objChild.StartView(p_arArgs);
            if (objChild.Redirect != null)
            {
                Redirect = objChild.Redirect;
                objChild.Redirect = null;
            }
            return result;
        }

        /// <summary>Shows an OK box on the page.</summary>
        public static Result OpenMessageBox(string p_sTitle, string p_sText, Welririx.UI.Web.Controls.Page p_objPage)
        {
            if (p_objPage != null && p_objPage.Applet != null)
            {
                p_objPage.Applet.Message = new PendingMessage { Title = p_sTitle, Text = p_sText };
            }
            return Result.Success;
        }

        /// <summary>Shows a box; a Yes/No box runs the callback with "Yes" or "No".</summary>
        public Result OpenMessageBox(string p_sText, CmdShowMessageBox.MessageBoxType p_eType, EventDelegate p_objCallback, CmdShowMessageBox.MessageBoxButton p_eDefault)
        {
            Message = new PendingMessage { Text = p_sText, IsQuestion = p_eType != CmdShowMessageBox.MessageBoxType.OK, Callback = p_objCallback };
            return Result.Success;
        }

        public Result OpenMessageBox(string p_sText, CmdShowMessageBox.MessageBoxType p_eType)
        {
            Message = new PendingMessage { Text = p_sText };
            return Result.Success;
        }
        #endregion

        #region Events
        /// <summary>Calls the applet's public handler by name with the event argument.</summary>
        internal Result Invoke(string p_sMethod, string p_sArg)
        {
            MethodInfo[] arMethods = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == p_sMethod && m.ReturnType == typeof(Result)).ToArray();
            foreach (MethodInfo objMethod in arMethods.OrderBy(m => m.GetParameters().Length))
            {
                ParameterInfo[] arParams = objMethod.GetParameters();
                if (arParams.Length == 0)
                {
                    return (Result)objMethod.Invoke(this, null);
                }
                if (arParams.Length == 1)
                {
                    object objArg = arParams[0].ParameterType == typeof(object[]) ? (object)new object[] { p_sArg }
                        : arParams[0].ParameterType == typeof(int) ? (object)Converter.CastToInt(p_sArg) : p_sArg;
                    return (Result)objMethod.Invoke(this, new[] { objArg });
                }
            }
            return new Result(this, 9003, ResultSeverity.Error, "No handler " + p_sMethod);
        }

        /// <summary>The failure text to show for a result, or null for a success.</summary>
        internal static string ShowFailure(Result p_objResult)
        {
            return p_objResult == null || p_objResult.IsSuccess || p_objResult.Messages.Trim().Length == 0 ? null : p_objResult.Messages;
        }
        #endregion
    }

    /// <summary>An applet whose view is embedded in a host screen (e.g. the task manager).</summary>
    public abstract class ContainedVisualApplet : VisualApplet
    {
        /// <summary>Checks the embedded view's input before the host saves.</summary>
        public virtual Result OnValidate() { return Result.Success; }

        /// <summary>The host's Save: checks the input with OnValidate; on success closes, handing the task's condition back to the host.</summary>
        public override Result DefaultSaveRule()
        {
            Result result = OnValidate();
            if (result.IsSuccess)
            {
                ICalendarBasedTaskApplet objTask = this as ICalendarBasedTaskApplet;
                result += Close(new object[] { objTask == null ? NullDefault.StringDefault : objTask.TaskConfig });
            }
            return result;
        }

        /// <summary>Keeps the task's key, condition and date settings, then shows the view.</summary>
        public Result InitViewEx(object p_objKey, string p_sId, string p_sConfig, int p_iTaskKey, object p_objRunDate, bool p_bShowDateFields, bool p_bRequireDateFields)
        {
            SaveStateValue("TaskKey", p_iTaskKey);
            SaveStateValue("ShowDateFields", p_bShowDateFields);
            SaveStateValue("RequireDateFields", p_bRequireDateFields);
            SaveStateValue("LOADCONDITIONS", !string.IsNullOrEmpty(p_sConfig));
            ICalendarBasedTaskApplet objTask = this as ICalendarBasedTaskApplet;
            if (objTask != null)
            {
                objTask.TaskConfig = p_sConfig ?? NullDefault.StringDefault;
            }
            return InitView();
        }
    }

    /// <summary>An applet that shows one record and moves to the previous and next ones.</summary>
    public abstract class InfoViewerApplet : VisualApplet
    {
        private const string m_SVKEY = "InfoViewer.Key";
        private const string m_SVCOMPONENT = "InfoViewer.CompListId";

        public virtual Result InfoNextButtonClicked(object p_objKey, bool p_bWindowClosed) { return ShowRecord(p_objKey); }

        public virtual Result InfoPreviousButtonClicked(object p_objKey, bool p_bWindowClosed) { return ShowRecord(p_objKey); }

        /// <summary>Loads the viewed component with the record's key (its property COMPONENTKey, then LoadByKey).</summary>
        private Result ShowRecord(object p_objKey)
        {
            SaveStateValue(m_SVKEY, p_objKey);
            string sComponent = Converter.CastToString(GetStateValue(m_SVCOMPONENT));
            object objComponent = CompList.GetByID(sComponent);
            PropertyInfo objKey = objComponent == null ? null : objComponent.GetType().GetProperty(sComponent + "Key");
            MethodInfo objLoad = objComponent == null ? null : objComponent.GetType().GetMethod("LoadByKey", Type.EmptyTypes);
            if (objKey == null || objLoad == null)
            {
                return new Result(this, 9050, ResultSeverity.Error, "The viewed component " + sComponent + " cannot be loaded by key");
            }
            objKey.SetValue(objComponent, Converter.CastToInt(p_objKey), null);
            return (Result)objLoad.Invoke(objComponent, null);
        }

        /// <summary>The key of the next or previous record of the viewed component (its table, in key order), or null.</summary>
        internal object NeighbourKey(bool p_bNext)
        {
            string sTable = Converter.CastToString(GetStateValue(m_SVCOMPONENT)).ToLowerInvariant();
            System.Data.DataTable dtTables;
            Welririx.Core.Data.DBParameterCollection objParms = new Welririx.Core.Data.DBParameterCollection();
            objParms.Add("@table", sTable);
            Welririx.Core.Data.DataServices.ExecSQL("SELECT table_schema FROM information_schema.tables WHERE table_name = @table", objParms, out dtTables);
            if (dtTables.Rows.Count == 0)
            {
                return null;
            }
            objParms.Add("@key", Converter.CastToInt(GetStateValue(m_SVKEY)));
            System.Data.DataTable dtKey;
            Welririx.Core.Data.DataServices.ExecSQL("SELECT " + (p_bNext ? "min" : "max") + "(" + sTable + "key) FROM " + dtTables.Rows[0][0] + "." + sTable
                + " WHERE " + sTable + "key " + (p_bNext ? ">" : "<") + " @key", objParms, out dtKey);
            return dtKey.Rows.Count == 0 || dtKey.Rows[0][0] is DBNull ? null : dtKey.Rows[0][0];
        }

        public Result InitInfoViewer(object p_objKey, string p_sCompListId)
        {
            SaveStateValue(m_SVKEY, p_objKey);
            SaveStateValue(m_SVCOMPONENT, p_sCompListId);
            return Result.Success;
        }
    }
}

namespace Welririx.UI.Web
{
    /// <summary>A task's condition screen embedded in the task manager.</summary>
    public interface ICalendarBasedTaskApplet
    {
        string TaskConfigPageName { get; }
        string TaskConfig { get; set; }
        Result InitViewEx(object p_objKey, string p_sId, string p_sConfig);
        Result InitViewEx(object p_objKey, string p_sId, string p_sConfig, int p_iTaskKey);
        Result GetCondition(int p_iScheduleKey, out object p_objCondition);
        Result OnValidate();
    }
}
