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
		/// Exceptions tab used when a schedule is created; it declares the same grid fields as the
		/// setup exceptions tab.
		/// </summary>
		public class WaterMeterExportCreateScheduleExceptionsTab : System.Web.UI.UserControl
		{
				protected Welririx.UI.Web.Controls.Grid grdExceptions;
				protected Welririx.UI.Web.Controls.GridColumn gcKeyColumn;
				protected Welririx.UI.Web.Controls.GridColumn gcCode;
				/// <summary>
				/// The field name must match the control ID in the markup, so keep the spelling.
				/// </summary>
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
        
				/// <summary>
				/// Required method for Designer support - do not modify
				/// the contents of this method with the code editor.
				/// </summary>
				private void InitializeComponent()
				{    
						this.Load += new System.EventHandler(this.Page_Load);
				}
				#endregion
		}
}
