/*
 * Code-behind for the export task form control. It declares gaBlank, the group area that the
 * export task applet fills with generated controls, and lblMessage, while Page_Load itself does
 * nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// MeterExportTaskRun.ascx Code stub
    /// </summary>
    public partial class MeterExportTaskRun : System.Web.UI.UserControl
    {
        #region Fields

        protected Welririx.UI.Web.Controls.GroupArea gaBlank;
        protected Welririx.UI.Web.Controls.Label lblMessage;

        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
