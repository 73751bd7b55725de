// Stand-in for the product's Welririx.UI.Web.Controls page: attaches to its applet, rebuilds the
// applet's views, writes posted values into the components, dispatches events to the applet and
// renders commands, message boxes and failures.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Controls
{
    /// <summary>The page that shows an applet's view (the applet's id is in the query string).</summary>
    public class Page : System.Web.UI.Page
    {
        #region Fields
        private readonly List<Control> m_LoadedViews = new List<Control>();
        private bool m_bRestored;
        internal string FocusName;
        #endregion

        /// <summary>The applet this page shows.</summary>
        public VisualApplet Applet { get; private set; }

        #region Commands
        /// <summary>Queues a command; it takes effect when the page renders.</summary>
        public Result AddCommand(Command p_objCommand)
        {
            if (Applet != null)
            {
                Applet.Commands.Add(p_objCommand);
            }
            return Result.Success;
        }
        #endregion

        #region Lifecycle
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Applet = VisualApplet.Find(Converter.CastToInt(Request.QueryString["appletId"]));
            if (Applet == null)
            {
                return;
            }
            Applet.Page = this;
            AddHostContent();
            foreach (ViewEntry objEntry in Applet.Views.ToList())
            {
                LoadView(objEntry, false);
            }
            foreach (Action<Page> objRebuild in Applet.Rebuilders.ToList())
            {
                objRebuild(this);
            }
        }

        /// <summary>Lets a host page add the applet's view before the views are rebuilt.</summary>
        protected virtual void AddHostContent() { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Applet == null)
            {
                Response.Write("<html><body><p class=\"wrx-error\">This screen has expired. <a href=\"" + ResolveUrl("~/") + "\">Start again</a>.</p></body></html>");
                Response.End();
                return;
            }
            Applet.Page = this;
            RestoreStates(this);
            m_bRestored = true;
            Result result = Result.Success;
            bool bPostBack = Request.HttpMethod == "POST" && Request.Form["__WRXMETHOD"] != null;
            if (bPostBack)
            {
                foreach (FieldControl objControl in Fields(this))
                {
                    objControl.LoadPosted(Request.Form);
                    objControl.WriteBinding(Applet.CompList);
                }
                Applet.VContext = new VisualContext { SourceID = Request.Form["__WRXSOURCE"] };
                foreach (FieldControl objControl in Fields(this).Where(c => c.Posts))
                {
                    Applet.VContext.ControlValues[objControl.UniqueID] = objControl.CurrentValue;
                }
            }
            Applet.LastError = null;
            if (!Applet.InitialLoadDone)
            {
                result += Applet.RunInitialLoad();
            }
            else if (bPostBack)
            {
                result += Dispatch(Request.Form["__WRXMETHOD"], Request.Form["__WRXARG"] ?? "");
            }
            if (Applet.PendingCallback != null || Applet.PendingArgs != null)
            {
                EventDelegate objCallback = Applet.PendingCallback;
                object[] arArgs = Applet.PendingArgs;
                Applet.PendingCallback = null;
                Applet.PendingArgs = null;
                if (objCallback != null)
                {
                    result += objCallback(arArgs);
                }
            }
            result += FillShownTabs();
            Applet.LastError = VisualApplet.ShowFailure(result);
        }

        /// <summary>Runs the Method of each shown tab page that is still empty (first display, a tab pane just loaded).</summary>
        private Result FillShownTabs()
        {
            Result result = Result.Success;
            HashSet<TabPage> objFired = new HashSet<TabPage>();
            for (TabPane objPane = NextEmptyPane(objFired); objPane != null && Applet.Redirect == null; objPane = NextEmptyPane(objFired))
            {
                TabPage objPage = objPane.Current;
                objFired.Add(objPage);
                Applet.VContext = new VisualContext { SourceID = objPane.UniqueID };
                result += Applet.Invoke(objPage.Method, objPage.ID);
            }
            return result;
        }

        private TabPane NextEmptyPane(HashSet<TabPage> p_objFired)
        {
            return All<TabPane>(this).FirstOrDefault(p => p.Current != null && !string.IsNullOrEmpty(p.Current.Method) && p.Current.Controls.Count == 0
                && !p_objFired.Contains(p.Current) && IsShown(p));
        }

        /// <summary>Whether the control is on the current page of every tab pane around it.</summary>
        private static bool IsShown(Control p_objControl)
        {
            for (Control objParent = p_objControl.Parent; objParent != null; objParent = objParent.Parent)
            {
                if (objParent is TabPage && objParent.Parent is TabPane && ((TabPane)objParent.Parent).Current != objParent)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Runs the event: a message box answer, Save, Close, a tab click or an applet handler.</summary>
        private Result Dispatch(string p_sMethod, string p_sArg)
        {
            FieldControl objSource = FindByName(Applet.VContext.SourceID);
            if (objSource is Grid)
            {
                p_sArg = ((Grid)objSource).PrepareEvent(p_sArg);
            }
            switch (p_sMethod)
            {
                case "__MessageBox":
                    PendingMessage objMessage = Applet.Message;
                    Applet.Message = null;
                    return objMessage != null && objMessage.Callback != null ? objMessage.Callback(p_sArg) : Result.Success;
                case "__Save":
                    return Applet.DefaultSaveRule();
                case "__Close":
                    return Applet.CloseView();
                case "__InfoPrevious":
                case "__InfoNext":
                    InfoViewerApplet objViewer = Applet as InfoViewerApplet;
                    object objKey = objViewer == null ? null : objViewer.NeighbourKey(p_sMethod == "__InfoNext");
                    return objKey == null ? Result.Success : p_sMethod == "__InfoNext" ? objViewer.InfoNextButtonClicked(objKey, false) : objViewer.InfoPreviousButtonClicked(objKey, false);
                case "__Tab":
                    TabPane objPane = objSource as TabPane;
                    TabPage objPage = objPane == null ? null : objPane.Pages.Cast<TabPage>().FirstOrDefault(p => p.ID == p_sArg);
                    if (objPage == null)
                    {
                        return Result.Success;
                    }
                    objPane.Current = objPage;
                    return string.IsNullOrEmpty(objPage.Method) ? Result.Success : Applet.Invoke(objPage.Method, objPage.ID);
                default:
                    return Applet.Invoke(p_sMethod, p_sArg);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Applet == null)
            {
                return;
            }
            if (Applet.Redirect != null)
            {
                string sRedirect = Applet.Redirect;
                Applet.Redirect = null;
                Applet.Page = null;
                Response.Redirect(sRedirect, false);
                Context.ApplicationInstance.CompleteRequest();
                return;
            }
            foreach (FieldControl objControl in Fields(this))
            {
                objControl.ReadBinding(Applet.CompList);
            }
            foreach (Command objCommand in Applet.Commands.ToList())
            {
                Control objTarget = FindByName(objCommand.Target) ?? FindById(objCommand.Target);
                if (objTarget != null)
                {
                    objCommand.Apply(objTarget, this);
                }
            }
            Applet.Commands.Clear();
            foreach (FieldControl objControl in Fields(this))
            {
                Applet.ControlStates[objControl.UniqueID] = objControl.SaveState();
            }
            HtmlForm objForm = Form;
            if (objForm != null)
            {
                objForm.Controls.AddAt(0, new LiteralControl(Chrome()));
            }
        }

        protected override void Render(HtmlTextWriter p_objWriter)
        {
            if (Applet != null && Applet.Redirect == null && Response.StatusCode != 302)
            {
                base.Render(p_objWriter);
            }
            if (Applet != null)
            {
                Applet.Page = null;
            }
        }

        /// <summary>Hidden event fields, script, title, failure and message box.</summary>
        private string Chrome()
        {
            StringBuilder sbHtml = new StringBuilder();
            sbHtml.Append("<input type=\"hidden\" name=\"__WRXSOURCE\" value=\"\" /><input type=\"hidden\" name=\"__WRXMETHOD\" value=\"\" /><input type=\"hidden\" name=\"__WRXARG\" value=\"\" />");
            sbHtml.Append("<script type=\"text/javascript\">function wrxRaise(s,m,a){var f=document.forms[0];f.__WRXSOURCE.value=s;f.__WRXMETHOD.value=m;f.__WRXARG.value=a;f.submit();}"
                + (FocusName == null ? "" : "window.onload=function(){var c=document.getElementsByName('" + FocusName + "')[0];if(c)c.focus();};") + "</script>");
            sbHtml.Append("<style>body{font-family:sans-serif;font-size:13px}.wrx-field{display:inline-block;margin:3px 12px 3px 0}.wrx-label{display:inline-block;min-width:150px}"
                + ".wrx-validation{color:#b00;margin-left:6px}.wrx-error{color:#b00;border:1px solid #b00;padding:4px}.wrx-tabs a{display:inline-block;padding:4px 10px;border:1px solid #999;margin-right:2px;text-decoration:none}"
                + ".wrx-current{background:#dde}.wrx-grid table{border-collapse:collapse}.wrx-grid td,.wrx-grid th{border:1px solid #ccc;padding:2px 6px}.wrx-subrow td{font-size:11px;color:#444}"
                + "#wrxMessageBox{position:fixed;top:30%;left:30%;background:#fff;border:2px solid #335;padding:16px;min-width:300px}fieldset{margin:6px 0}</style>");
            if (this is InfoViewerPage)
            {
                sbHtml.Append("<div class=\"wrx-infonav\"><button type=\"button\" onclick=\"wrxRaise('','__InfoPrevious','')\">&lt; Previous</button> "
                    + "<button type=\"button\" onclick=\"wrxRaise('','__InfoNext','')\">Next &gt;</button></div>");
            }
            if (!string.IsNullOrEmpty(Applet.ViewTitle))
            {
                sbHtml.Append("<h2 class=\"wrx-title\">" + HttpUtility.HtmlEncode(Applet.ViewTitle) + "</h2>");
            }
            if (Applet.LastError != null)
            {
                sbHtml.Append("<div class=\"wrx-error\" id=\"wrxError\">The action did not complete: " + HttpUtility.HtmlEncode(Applet.LastError) + "</div>");
            }
            PendingMessage objMessage = Applet.Message;
            if (objMessage != null)
            {
                sbHtml.Append("<div id=\"wrxMessageBox\" class=\"wrx-message\">" + (string.IsNullOrEmpty(objMessage.Title) ? "" : "<b>" + HttpUtility.HtmlEncode(objMessage.Title) + "</b><br/>")
                    + "<p class=\"wrx-message-text\">" + HttpUtility.HtmlEncode(objMessage.Text) + "</p>"
                    + (objMessage.IsQuestion
                        ? "<button type=\"button\" onclick=\"wrxRaise('','__MessageBox','Yes')\">Yes</button> <button type=\"button\" onclick=\"wrxRaise('','__MessageBox','No')\">No</button>"
                        : "<button type=\"button\" onclick=\"document.getElementById('wrxMessageBox').style.display='none'\">OK</button>") + "</div>");
                if (!objMessage.IsQuestion)
                {
                    Applet.Message = null;
                }
            }
            return sbHtml.ToString();
        }
        #endregion

        #region Views and controls
        /// <summary>Loads a recorded view into its container or tab page.</summary>
        internal Result LoadView(ViewEntry p_objEntry)
        {
            return LoadView(p_objEntry, true);
        }

        private Result LoadView(ViewEntry p_objEntry, bool p_bNow)
        {
            Control objContainer = FindById(p_objEntry.ContainerId);
            if (objContainer == null)
            {
                return new Result(this, 9010, ResultSeverity.Error, "Container " + p_objEntry.ContainerId + " not found");
            }
            if (p_objEntry.TabPageId != null)
            {
                TabPane objPane = objContainer as TabPane;
                TabPage objPage = objPane == null ? null : objPane.Controls.OfType<TabPage>().FirstOrDefault(p => p.ID == p_objEntry.TabPageId);
                if (objPane != null && objPage == null)
                {
                    objPage = new TabPage { ID = p_objEntry.TabPageId, Title = p_objEntry.TabTitle, Method = p_objEntry.TabMethod };
                    objPane.Controls.Add(objPage);
                }
                if (objPage == null)
                {
                    return new Result(this, 9011, ResultSeverity.Error, "Tab page " + p_objEntry.TabPageId + " not found");
                }
                objContainer = objPage;
            }
            if (p_objEntry.AscxPath == null)
            {
                return Result.Success;
            }
            foreach (Control objOld in objContainer.Controls.Cast<Control>().Where(c => m_LoadedViews.Contains(c)).ToList())
            {
                objContainer.Controls.Remove(objOld);
            }
            string sPath = p_objEntry.AscxPath.StartsWith("/") || p_objEntry.AscxPath.StartsWith("~") ? p_objEntry.AscxPath : "~/" + p_objEntry.AscxPath;
            Control objView = LoadControl(sPath);
            objView.ID = System.IO.Path.GetFileNameWithoutExtension(sPath).Replace(".", "_");
            m_LoadedViews.Add(objView);
            objContainer.Controls.Add(objView);
            if (m_bRestored)
            {
                RestoreStates(objView, true);
            }
            return Result.Success;
        }

        /// <summary>Gives the controls their kept states; labels and buttons of a view loaded by the event keep their markup (the applet sets them anew).</summary>
        private void RestoreStates(Control p_objRoot, bool p_bLoadedNow = false)
        {
            foreach (FieldControl objControl in Fields(p_objRoot).Where(c => !p_bLoadedNow || !(c is Label || c is Button)))
            {
                ControlState objState;
                if (Applet.ControlStates.TryGetValue(objControl.UniqueID, out objState))
                {
                    objControl.RestoreState(objState);
                }
                if (objControl is Grid)
                {
                    ((Grid)objControl).State.CompList = Applet.CompList;
                }
            }
        }

        /// <summary>Checks the required controls; a missing value is marked beside its control.</summary>
        internal bool ValidateRequired()
        {
            bool bValid = true;
            foreach (FieldControl objControl in Fields(this).Where(c => c.IsMissing))
            {
                AddCommand(new CmdSetValidationMsg(objControl.UniqueID, "A value is required."));
                bValid = false;
            }
            return bValid;
        }

        internal static IEnumerable<T> All<T>(Control p_objRoot) where T : Control
        {
            foreach (Control objChild in p_objRoot.Controls)
            {
                if (objChild is T)
                {
                    yield return (T)objChild;
                }
                foreach (T objInner in All<T>(objChild))
                {
                    yield return objInner;
                }
            }
        }

        internal static IEnumerable<FieldControl> Fields(Control p_objRoot)
        {
            return All<FieldControl>(p_objRoot).ToList();
        }

        /// <summary>The first control with the id anywhere in the page.</summary>
        public Control FindById(string p_sId)
        {
            return p_sId == null ? null : All<Control>(this).FirstOrDefault(c => c.ID == p_sId);
        }

        internal FieldControl FindByName(string p_sName)
        {
            return string.IsNullOrEmpty(p_sName) ? null : Fields(this).FirstOrDefault(c => c.UniqueID == p_sName);
        }

        internal FieldControl FindContaining(string p_sPart)
        {
            return string.IsNullOrEmpty(p_sPart) ? null : Fields(this).FirstOrDefault(c => c.UniqueID == p_sPart) ?? Fields(this).FirstOrDefault(c => c.UniqueID.Contains(p_sPart));
        }
        #endregion
    }

    /// <summary>The page of an info viewer: a record with Previous and Next.</summary>
    public class InfoViewerPage : Page { }
}
