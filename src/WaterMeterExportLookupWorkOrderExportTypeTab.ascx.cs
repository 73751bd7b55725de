/*
 * Defines the work-order export-type results tab with a group area, a grid and nine column fields
 * matching the other export lookup tabs. Its only behaviour is OnInit attaching the empty
 * Page_Load to Load, so loading runs no code defined here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
	public class WaterMeterExportLookupWorkOrderExportTypeTab : UserControl
	{
		/// <summary>
		/// Each field is set by ASP.NET from the markup control with the same ID, so the field and
		/// ID names must stay in step.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gaReadingExportWorkOrderExportTypeSearchResults;
		protected Welririx.UI.Web.Controls.Grid gdReadingExportWorkOrderExportTypeSearchResult;
		protected Welririx.UI.Web.Controls.GridColumn gcReadingExportScheduleKey;
		protected Welririx.UI.Web.Controls.GridColumn gcExportType;
		protected Welririx.UI.Web.Controls.GridColumn gcExportDate;
		protected Welririx.UI.Web.Controls.GridColumn gcMultipleRoutes;
		protected Welririx.UI.Web.Controls.GridColumn gcRerunNumber;
		protected Welririx.UI.Web.Controls.GridColumn gcStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcFileName;
		protected Welririx.UI.Web.Controls.GridColumn gcTemplate;
		protected Welririx.UI.Web.Controls.GridColumn gcImportDate;

		protected void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Page_Load has to be attached before Load fires, and Init always precedes Load.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new EventHandler(Page_Load);
		}
	}
}
