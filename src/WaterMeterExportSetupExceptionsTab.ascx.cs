/*
 * Exposes a group area and a grid with six declared columns as protected fields bound by ID from
 * markup, and adds no behavior of its own. The column fields match
 * WaterMeterExportCreateScheduleExceptionsTab, except that the grid here is
 * grdCycleReadingExportExceptions and the key column is gcBatchProcessExceptionKey.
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
    public class WaterMeterExportSetupExceptionsTab : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid grdCycleReadingExportExceptions;
        protected Welririx.UI.Web.Controls.GridColumn gcBatchProcessExceptionKey;
        protected Welririx.UI.Web.Controls.GridColumn gcCode;
        protected Welririx.UI.Web.Controls.GridColumn gcDesciption;
    	protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
        protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;
        protected Welririx.UI.Web.Controls.GridColumn gcProceedTo;
        protected Welririx.UI.Web.Controls.GroupArea GroupArea1;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        #region Web Form Designer generated code
        /// <summary>
        /// Subscribing Page_Load here, during Init, is what lets it run at Load.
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
