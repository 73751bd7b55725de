/*
 * Gives code-behind access to a tab of option controls: edit boxes, drop-down boxes, check boxes,
 * labels and three group areas, each held in a protected field. The class has no logic of its own,
 * because OnInit only wires the empty Page_Load to the Load event, so this class never reads or
 * fills these controls. Its field names and types match WaterMeterExportSetupOptionsTab one for
 * one, so the two tabs can be changed side by side.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.MeterManagement.Water
{
		public class WaterMeterExportCreateScheduleOptionsTab : System.Web.UI.UserControl
		{
		    /// <summary>
		    /// ASP.NET assigns each protected field from the markup control whose ID equals the
		    /// field name. A field with no matching ID stays null, so renaming a field or an ID
		    /// means changing both.
		    /// </summary>
		    protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
		    protected Welririx.UI.Web.Controls.GroupArea GroupArea2;
		    protected Welririx.UI.Web.Controls.EditBox ebExportDirectoryPath;
		    protected Welririx.UI.Web.Controls.DropDownBox ddExportFileTemplate;
		    protected Welririx.UI.Web.Controls.EditBox ebSenderCode;
		    protected Welririx.UI.Web.Controls.EditBox ebReceiverCode;
		    protected Welririx.UI.Web.Controls.DropDownBox ddSortByColumns;
		    protected Welririx.UI.Web.Controls.CheckBox chkConcatenateRoutes;
		    protected Welririx.UI.Web.Controls.CheckBox chkExcludeMetersBilled;
		    protected Welririx.UI.Web.Controls.Label Label1;
		    protected Welririx.UI.Web.Controls.CheckBox chkExcludeMetersServiceRequest;
		    protected Welririx.UI.Web.Controls.Label Label2;
		    protected Welririx.UI.Web.Controls.Label Label3;
		    protected Welririx.UI.Web.Controls.CheckBox chkExcludeMetersLastReading;
		    protected Welririx.UI.Web.Controls.CheckBox chkAllowMetersNoReading;
    protected Welririx.UI.Web.Controls.Label Label4;
    protected Welririx.UI.Web.Controls.EditBox ebPriorNumberOfDays;
    protected Welririx.UI.Web.Controls.EditBox ebExcludeBilledDays;
    protected Welririx.UI.Web.Controls.EditBox ebExcludeServiceRequestBeforeDays;
    protected Welririx.UI.Web.Controls.EditBox ebExcludeServiceRequestAfterDays;
    protected Welririx.UI.Web.Controls.EditBox ebExportLastReadingDaysAgo;
    protected Welririx.UI.Web.Controls.EditBox EditBox1;
    protected Welririx.UI.Web.Controls.GroupArea GroupArea3;

        /// <summary>
        /// Empty, yet it is still subscribed on every request, postbacks included.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent attaches Page_Load during Init, ahead of the Load phase. Removing
        /// the call would leave Page_Load unsubscribed.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
