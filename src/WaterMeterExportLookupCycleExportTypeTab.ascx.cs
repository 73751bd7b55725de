/*
 * Defines a results tab whose fields reference a group area and a grid with nine columns for
 * reading-export rows of the cycle export type. It has no logic of its own: OnInit attaches the
 * empty Page_Load to Load, so loading runs no code defined here and any grid content comes from
 * outside this class.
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
	public class WaterMeterExportLookupCycleExportTypeTab : UserControl
	{
		/// <summary>
		/// ASP.NET fills these protected fields from markup controls whose IDs match the field
		/// names, so renaming a field or an ID breaks that link.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gaReadingExportCycleExportTypeSearchResults;
		protected Welririx.UI.Web.Controls.Grid gdReadingExportCycleExportTypeSearchResult;
		protected Welririx.UI.Web.Controls.GridColumn gcReadingExportScheduleKey;
		protected Welririx.UI.Web.Controls.GridColumn gcExportType;
		protected Welririx.UI.Web.Controls.GridColumn gcExportDate;
		protected Welririx.UI.Web.Controls.GridColumn gcMultipleRoutes;
		protected Welririx.UI.Web.Controls.GridColumn gcRerunNumber;
		protected Welririx.UI.Web.Controls.GridColumn gcStatus;
		protected Welririx.UI.Web.Controls.GridColumn gcFileName;
		protected Welririx.UI.Web.Controls.GridColumn gcTemplate;
		protected Welririx.UI.Web.Controls.GridColumn gcImportDate;

		/// <summary>
		/// The Page_Load event handler on this User Control.
		///  </summary>
		/// <param name="sender">The Object that triggered the event.</param>
        /// <param name="e">An EventArgs that contains the Page_Load event data.</param>

		protected void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Attaching during Init guarantees Page_Load is subscribed before Load is raised for
			// this control.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new EventHandler(Page_Load);
		}
    }
}
