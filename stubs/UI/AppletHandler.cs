// Stand-in for the product's applet start and hosting: Applet.axd starts an applet by moniker,
// View.axd shows an applet whose view is a user control or is built in code.
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;

namespace Welririx.UI.Web
{
    /// <summary>A stand-in applet that builds its view in code rather than from markup.</summary>
    public interface ICodeView
    {
        void BuildView(Control p_objContainer);
    }

    /// <summary>Applet.axd?moniker=FULL.CLASS.NAME[&amp;key=K]: creates the applet, runs InitView and shows its view.</summary>
    public class AppletHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext p_objContext)
        {
            string sMoniker = p_objContext.Request.QueryString["moniker"] ?? "";
            VisualApplet objApplet = VisualApplet.Create(sMoniker, null);
            // An applet shown with a record (an info viewer) gets its key from the query string.
            string sKey = p_objContext.Request.QueryString["key"];
            Result result = objApplet == null ? new Result(this, 9020, ResultSeverity.Error, "No applet " + sMoniker)
                : objApplet.StartView(sKey == null ? null : new object[] { sKey });
            if (objApplet != null && objApplet.Redirect != null)
            {
                string sRedirect = objApplet.Redirect;
                objApplet.Redirect = null;
                p_objContext.Response.Redirect(sRedirect, false);
                return;
            }
            p_objContext.Response.ContentType = "text/html";
            p_objContext.Response.Write("<html><body><p class=\"wrx-error\" id=\"wrxError\">" + HttpUtility.HtmlEncode(result.IsSuccess
                ? "This screen is not available to you." : result.Messages) + "</p><a href=\"" + VirtualPathUtility.ToAbsolute("~/") + "\">Back</a></body></html>");
        }

        /// <summary>Takes the message that a closed top-level applet left for the start page.</summary>
        public static string TakeSessionMessage()
        {
            HttpContext objContext = HttpContext.Current;
            string sMessage = objContext == null || objContext.Session == null ? null : objContext.Session["Welririx.Message"] as string;
            if (sMessage != null)
            {
                objContext.Session.Remove("Welririx.Message");
                return "<div id=\"wrxMessageBox\" class=\"wrx-message\"><p class=\"wrx-message-text\">" + HttpUtility.HtmlEncode(sMessage) + "</p></div>";
            }
            return "";
        }
    }

    /// <summary>View.axd?appletId=N: a page for an applet whose view is a user control or built in code.</summary>
    public class ViewHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext p_objContext)
        {
            ((IHttpHandler)new HostPage()).ProcessRequest(p_objContext);
        }
    }

    /// <summary>The page built in code that hosts a user-control view.</summary>
    public class HostPage : Welririx.UI.Web.Controls.Page, IRequiresSessionState
    {
        private HtmlForm m_objForm;

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>Water meter reading export</title></head><body>"));
            m_objForm = new HtmlForm { ID = "form1" };
            Controls.Add(m_objForm);
            Controls.Add(new LiteralControl("</body></html>"));
        }

        protected override void AddHostContent()
        {
            ICodeView objCodeView = Applet as ICodeView;
            if (objCodeView != null)
            {
                objCodeView.BuildView(m_objForm);
            }
            else if (!string.IsNullOrEmpty(Applet.ViewUrl))
            {
                Control objView = LoadControl(Applet.ViewUrl.StartsWith("/") || Applet.ViewUrl.StartsWith("~") ? Applet.ViewUrl : "~/" + Applet.ViewUrl);
                objView.ID = "View";
                m_objForm.Controls.Add(objView);
            }
            if (Applet is ContainedVisualApplet)
            {
                // The host's buttons below an embedded view: Save (OnValidate, then back to the host with the condition) and Cancel.
                Welririx.UI.Web.Controls.NavigationBar objBar = new Welririx.UI.Web.Controls.NavigationBar { ID = "NavBar" };
                objBar.Controls.Add(new Welririx.UI.Web.Controls.Button { ID = "nbSave", Text = "Save", Action = "Save" });
                objBar.Controls.Add(new Welririx.UI.Web.Controls.Button { ID = "nbCancel", Text = "Cancel", Action = "Close" });
                m_objForm.Controls.Add(objBar);
            }
            if (Applet is SearchApplet)
            {
                ((SearchApplet)Applet).PrepareView(m_objForm);
            }
        }
    }
}
