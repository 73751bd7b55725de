/*
 * Defines the service-request export-type results tab, declaring a group area, a grid and the same
 * nine column fields as the cycle tab. OnInit only wires the empty Page_Load to Load, so no code
 * defined here runs when the control loads.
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
	public class WaterMeterExportLookupServiceRequestExportTypeTab : UserControl
	{
		/// <summary>
		/// These fields are bound to controls by ID, so each name must match an ID in the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gaReadingExportServiceRequestExportTypeSearchResults;
		protected Welririx.UI.Web.Controls.Grid gdReadingExportServiceRequestExportTypeSearchResult;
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
			// The subscription is made before base.OnInit, which is still earlier than the Load
			// event it targets.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new EventHandler(Page_Load);
		}
	}
}
