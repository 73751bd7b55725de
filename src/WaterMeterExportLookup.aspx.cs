/*
 * Declares the code-behind fields for a search page built on Welririx.UI.Web.Controls.Page. One
 * group area holds the search inputs: three drop-down boxes, two edit boxes, a check box, a label,
 * three radio buttons and a SearchRange with from and to edit boxes. A second group area holds a
 * results grid with eleven declared columns, and a SearchGridLayout field sits beside them.
 * Page_Load is empty and OnInit only subscribes it to Load, so this class itself neither reads the
 * inputs nor binds the grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
	public class WaterMeterExportLookup : Welririx.UI.Web.Controls.Page
	{
				/// <summary>
				/// Like every field below, this stays null unless the markup has a control with the
				/// same ID.
				/// </summary>
				protected Welririx.UI.Web.Controls.SearchGridLayout sglReadingExportSearch;

				protected Welririx.UI.Web.Controls.GroupArea gaReadingexportLookUpOptions;
				protected Welririx.UI.Web.Controls.DropDownBox ddScheduleType;
		    protected Welririx.UI.Web.Controls.EditBox ebCycle;
		    protected Welririx.UI.Web.Controls.EditBox ebRouteID;
		    protected Welririx.UI.Web.Controls.DropDownBox ddbStatus;
		    protected Welririx.UI.Web.Controls.DropDownBox ddbExportTemplate;
		    protected Welririx.UI.Web.Controls.CheckBox chkRerun;
				protected Welririx.UI.Web.Controls.Label lblExportDate;
				protected Welririx.UI.Web.Controls.RadioButton rdoEquals;
				protected Welririx.UI.Web.Controls.RadioButton rdoScheduleDateBetween;
				protected Welririx.UI.Web.Controls.RadioButton rdoDaysAhead;
				protected Welririx.UI.Web.Controls.SearchRange srScheduleDate;
				protected Welririx.UI.Web.Controls.EditBox ebScheduleDateFrom;
				protected Welririx.UI.Web.Controls.EditBox ebScheduleDateTo;

		    protected Welririx.UI.Web.Controls.GroupArea gaReadingExportSearchResults;
				/// <summary>
				/// GridColumn fields are bound from markup by ID like other controls, so the order
				/// of these declarations does not set the grid's column order.
				/// </summary>
				protected Welririx.UI.Web.Controls.Grid gdReadingExportSearchResult;
		    protected Welririx.UI.Web.Controls.GridColumn gcReadingExportScheduleKey;
		    protected Welririx.UI.Web.Controls.GridColumn gcExportType;
		    protected Welririx.UI.Web.Controls.GridColumn gcExportDate;
    protected Welririx.UI.Web.Controls.GridColumn gcMultipleRoutes;
    protected Welririx.UI.Web.Controls.GridColumn gcRoutes;
    protected Welririx.UI.Web.Controls.GridColumn gcRerunNumber;
		    protected Welririx.UI.Web.Controls.GridColumn gcStatus;
    protected Welririx.UI.Web.Controls.GridColumn gcFileName;
    protected Welririx.UI.Web.Controls.GridColumn gcTemplate;
    protected Welririx.UI.Web.Controls.GridColumn gcHasExceptions;
    protected Welririx.UI.Web.Controls.GridColumn gcImportDate;
        
	/// <summary>
	/// Protected here, while the tab controls use private handlers. It is still attached explicitly
	/// in InitializeComponent.
	/// </summary>
	protected void Page_Load(object sender, System.EventArgs e)
	{
	}

#region Web Form Designer generated code
/// <summary>
/// InitializeComponent subscribes the Load handler before base.OnInit runs the base page's Init
/// work. Without that call, Page_Load would never run.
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
