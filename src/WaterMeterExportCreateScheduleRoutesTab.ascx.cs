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
		/// <summary>
		/// Routes tab for schedule creation, with cycle and route group areas, two grids and a
		/// checkbox.
		/// </summary>
		public class WaterMeterExportCreateScheduleRoutesTab : System.Web.UI.UserControl
		{
    protected Welririx.UI.Web.Controls.GroupArea gaCycle;
		    /// <summary>
		    /// grdRoute, Grid2 and chkAllowOutStanding are bound by ID from markup; a rename must be
		    /// made in both places.
		    /// </summary>
		    protected Welririx.UI.Web.Controls.Grid grdRoute;
		    protected Welririx.UI.Web.Controls.Grid Grid2;
    protected Welririx.UI.Web.Controls.GroupArea gaRoute;
    protected Welririx.UI.Web.Controls.CheckBox chkAllowOutStanding;

        private void Page_Load(object sender, System.EventArgs e)
        {

        }

        #region Web Form Designer generated code
        /// <summary>
        /// Load wiring must happen before base.OnInit.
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
