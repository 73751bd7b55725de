/*
 * Gives code-behind access to a tab of option controls held in protected fields: edit boxes,
 * drop-down boxes, check boxes, labels and three group areas. Nothing here reads or sets them,
 * since Page_Load is empty and OnInit only wires it to Load. The field list is identical in names
 * and types to WaterMeterExportCreateScheduleOptionsTab. The Welririx.UI.Web.Controls namespace is
 * imported, but the fields still use fully qualified types.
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
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
		public class WaterMeterExportSetupOptionsTab : System.Web.UI.UserControl
		{
				/// <summary>
				/// Each field is set by the page parser from the markup control with the same ID. A
				/// missing or renamed ID leaves the field null, and any code that uses it would
				/// then throw.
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
        /// Empty, but it runs on every request, postbacks included, because InitializeComponent
        /// subscribes it unconditionally.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run during Init so the Load subscription exists before the Load
        /// phase. Dropping the call leaves Page_Load unused.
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
