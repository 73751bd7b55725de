// Stand-in helper for the product's screens that this module only calls: a control whose HTML is
// made by the applet when the page renders.
using System;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    /// <summary>Renders the HTML that its function gives at render time.</summary>
    public class CodeViewControl : Control
    {
        private readonly Func<string> m_objHtml;

        public CodeViewControl(Func<string> p_objHtml) { m_objHtml = p_objHtml; }

        protected override void Render(HtmlTextWriter p_objWriter)
        {
            p_objWriter.Write(m_objHtml());
        }

        /// <summary>Script of a link or button that raises an applet handler with an argument.</summary>
        public static string Raise(string p_sMethod, string p_sArg)
        {
            return "wrxRaise('','" + p_sMethod + "','" + System.Web.HttpUtility.JavaScriptStringEncode(p_sArg) + "')";
        }
    }
}
