/*
 * Holds a route-search popup: a user control whose only logic wires its Load handler, and a search
 * applet that gets all its criteria through state. One of the applet's InitView overloads saves
 * the caller's values under state keys and opens the page. InitialLoad then reads the
 * allow-outstanding flag to tick a checkbox. PerformSearch turns the saved values into filters for
 * the base search. So InitView must run before the other two, and CleanUpStateSettings clears
 * those keys.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core.Business;
using System.Collections;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    ///  The WaterMeterExportRoutePopup is the popup used to search and select a Route
    /// </summary>
    public partial class WaterMeterExportRoutePopup : System.Web.UI.UserControl
    {
        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Overriden OnInit method to initialize the components
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Attaches Page_Load to the Load event before the base initialization runs.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Initializes the OnLoad event
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }

		public class WaterMeterExportRoutePopupApplet : SearchApplet
		{
				/// <summary>
				/// Codes put on the Result entries this applet adds when a state value or control
				/// is missing.
				/// </summary>
				public struct AppletResultCodes
				{
						public static long NULLComponent = 0;
						public static long FAILEDOperation = 1;
						public static long NOTFOUNDControl = 2;
				}

				// Component names
				private const string m_PAGE = "/WaterMeterExportRoutePopup.ascx";
				/// <summary>
				/// Bare checkbox ID; InitialLoad looks it up with the "SearchCheck_" prefix added.
				/// </summary>
				private const string m_INCLUDEOUTSTANDINGCheckbox = "chkIncludeOutstandingRoutes";

				// State Variables
				private const string m_SVSelectedRoutes = "SelectedRoutes";
				/// <summary>
				/// These keys are shared by both InitView overloads, InitialLoad, PerformSearch and
				/// CleanUpStateSettings.
				/// </summary>
				private const string m_SVAllowOutstanding = "AllowOutStanding";
				private const string m_SVNextReadingDate = "NextReadingDate";
				private const string m_SVExportOutStandingRoutes = "ExportOutStandingRoutes";
				private const string m_SVTimeInterval = "TimeInterval";
				private const string m_SVTimeIntervalUnit = "TimeIntervalUnit";


				protected override string PageUrl
				{
						// m_PAGE already starts with a slash, so none is added here.
						get{ return PagePath + m_PAGE;}
				}

				/// <summary>
				/// Clears all six keys that either InitView overload can save.
				/// </summary>
				protected override void CleanUpStateSettings ()
				{
						base.CleanUpStateSettings ();
						this.ClearStateValue(m_SVAllowOutstanding);
						this.ClearStateValue(m_SVSelectedRoutes);
						this.ClearStateValue(m_SVNextReadingDate);
						this.ClearStateValue(m_SVExportOutStandingRoutes);
						this.ClearStateValue(m_SVTimeInterval);
						this.ClearStateValue(m_SVTimeIntervalUnit);
				}

				/// <summary>
				/// Saves only the routes and the flag; the date, interval, unit and exemption keys
				/// are left as they are, and PerformSearch adds a filter only for those that are
				/// non-null.
				/// </summary>
				public Result InitView (bool p_bAllowOutStanding, ArrayList p_arrSelectedRoutes)
				{
						Result result = Result.Success;

						this.SaveStateValue (m_SVSelectedRoutes, p_arrSelectedRoutes);
						this.SaveStateValue (m_SVAllowOutstanding, p_bAllowOutStanding);

						// State is saved first so that InitialLoad and PerformSearch can read it
						// once the page loads.
						result = base.InitView (true, true, this.PageUrl);

						return result;
				}

				/// <summary>
				/// Full overload: it also pins the search to one next reading date and time
				/// interval, and passes the route keys exempt from the outstanding check.
				/// </summary>
				public Result InitView (bool p_bAllowOutStanding, ArrayList p_alSelectedRoutes, DateTime p_dtNextReadingDate, ArrayList p_alExportOutstanding, int p_iTimeInterval, string p_sTimeIntervalUnit)
				{
						Result result = Result.Success;

						this.SaveStateValue (m_SVSelectedRoutes, p_alSelectedRoutes);
						this.SaveStateValue (m_SVAllowOutstanding, p_bAllowOutStanding);
						this.SaveStateValue (m_SVNextReadingDate, p_dtNextReadingDate);
						this.SaveStateValue (m_SVExportOutStandingRoutes, p_alExportOutstanding);
						this.SaveStateValue (m_SVTimeInterval, p_iTimeInterval);
						this.SaveStateValue (m_SVTimeIntervalUnit, p_sTimeIntervalUnit);
            
						result = base.InitView (true, true, this.PageUrl);

						return result;
				}

				protected override Result InitialLoad ()
				{
						Result result = Result.Success;

						// Takes the base result as the starting result; the checks below only
						// append errors to it.
						result = base.InitialLoad ();

						object objAllowOutstanding = this.GetStateValue (m_SVAllowOutstanding);
						if (objAllowOutstanding != null)
						{
								// The flag is read through a string conversion here, while
								// PerformSearch casts the same stored value straight to bool.
								bool bAllowOutstanding = Welririx.Core.Converter.StringToBoolean (Welririx.Core.Converter.CastToString (objAllowOutstanding));

								Welririx.UI.Web.Controls.CheckBox chkIncludeOutstanding = this.FindControl ("SearchCheck_" + m_INCLUDEOUTSTANDINGCheckbox) as Welririx.UI.Web.Controls.CheckBox;
								if (chkIncludeOutstanding != null)
								{
										chkIncludeOutstanding.Checked = bAllowOutstanding;
								}
								else
								{
										// A missing checkbox or flag is reported with Error
										// severity, and loading continues.
										result += new Result (this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control " + m_INCLUDEOUTSTANDINGCheckbox + " NOT FOUND in InitialLoad()");
								}
						}
						else
						{
								result += new Result (this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "AllowOutstanding state NOTFOUND in InitialLoad()");
						}

						return result;
				}

				public override Result PerformSearch ()
				{
						Result result = Result.Success;

						// Both the selected-routes list and the allow-outstanding flag must be in
						// state; if either is missing, an error is returned and no search is run.
						object objSelectedRoutes = this.GetStateValue (m_SVSelectedRoutes);

						if (objSelectedRoutes != null)
						{
								ArrayList alSelectedRoutes = objSelectedRoutes as ArrayList;

								object objIncludeOutstanding = this.GetStateValue (m_SVAllowOutstanding);
								if (objIncludeOutstanding != null)
								{
										bool bAllowOutStanding = (bool) objIncludeOutstanding;
										// Each filter added below is combined with the others by
										// the base search.
										DBOperativeCollection filters = new DBOperativeCollection ();

										ArrayList alExportOutStandingRoutes = null;
										object objExportOutStandingRoutes = this.GetStateValue (m_SVExportOutStandingRoutes);
										if (objExportOutStandingRoutes != null)
										{
												alExportOutStandingRoutes = objExportOutStandingRoutes as ArrayList;
												// An empty exemption list is treated as no list, so
												// a plain "not outstanding" filter is used.
												if (alExportOutStandingRoutes.Count == NullDefault.IntDefault)
												{
														alExportOutStandingRoutes = null;
												}
										}


										// With outstanding routes disallowed, a route passes if it
										// is not out for activity, or, when an exemption list
										// exists, if its key is in that list. For example,
										// with keys 5 and 9 in the list, an outstanding route 5
										// still passes, while an outstanding route 7 is dropped.
										if (!bAllowOutStanding)
										{
												if (alExportOutStandingRoutes != null)
												{
														// The two conditions are joined by Or inside the
														// nest, and the nest is joined to the other filters
														// by And.
														DBOperativeCollection nestedFilter = new DBOperativeCollection ();
														nestedFilter.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.IsOutForActivity", ComparisonOperator.NotEquals, "Y"));
														nestedFilter.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.RouteKey", ComparisonOperator.IN, alExportOutStandingRoutes));

														filters.Add (new IDOpNestCollection (nestedFilter, Concatinator.Or, Concatinator.And));
												}
												else
												{
														filters.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.IsOutForActivity", ComparisonOperator.NotEquals, "Y"));
												}
										}


										// Routes the caller has already selected are left out of
										// the results; an empty list adds no filter.
										if (alSelectedRoutes.Count > NullDefault.IntDefault)
										{
												filters.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.RouteKey", ComparisonOperator.NotContains, alSelectedRoutes));
										}

										object objNextReadingDate = this.GetStateValue (m_SVNextReadingDate);
										if (objNextReadingDate != null)
										{
												// Matches the route's next scheduled date and time
												// exactly, so only routes due at that same moment
												// are listed.
												filters.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.NextScheduledDateTime", ComparisonOperator.Equals, Convert.ToDateTime (objNextReadingDate)));
										}

										object objTimeInterval = this.GetStateValue (m_SVTimeInterval);
										if (objTimeInterval != null)
										{
												// Interval and unit are filtered separately, and
												// each only when its state value is present.
												filters.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.TimeInterval", ComparisonOperator.Equals, Converter.CastToInt (objTimeInterval)));
										}

										object objTimeIntervalUnit = this.GetStateValue (m_SVTimeIntervalUnit);
										if (objTimeIntervalUnit != null)
										{
												filters.Add (new IDOperativeByCommonID("MeterManagement.Water", "Route.TimeIntervalUnit", ComparisonOperator.Equals, Converter.CastToString (objTimeIntervalUnit)));
										}

										// Replaces the result, which is still Success at this
										// point, with the base search result.
										result = base.PerformSearch (filters, false);
								}
								else
								{
										result += new Result (this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "IncludeOutstanding state NOTFOUND in PerformSearch()");
								}
						}
						else
						{
								result += new Result (this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "SelectedRoutes state NOTFOUND in PerformSearch()");
						}

						return result;
				}



		}
}
