/*
 * Drives a web page where a user picks routes, sets each route's reading schedule fields and then
 * generates a meter reading export schedule for those routes. At start-up an export setup
 * component is created, registered in CompList under "ReadingExportSetup" and filled from the
 * first stored meter reading setup. Later methods look it up there and treat a
 * ReadingExportSetupKey of 1 or less as not loaded. The routes grid's GridState holds the working
 * rows, which come from a route popup and are edited in place. Yes/No confirmations go through
 * DisplayMessage to named callbacks, and two session state values carry the edited row and the
 * disable-auto-scheduling flag between postbacks.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;
using Welririx.Core.ConfigurationNew.Derived.MeterManagement;
using Welririx.Core.DataOutput;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using static Welririx.Core.Converter;

namespace Welririx.MeterManagement.Water
{
	/// <summary>
	/// Applet holding the page's event handlers. Handlers build a Result that grows with + and
	/// check IsSuccess before the next step, so the first failure usually skips the remaining steps
	/// while earlier messages stay in the result.
	/// </summary>
	public class WaterMeterExportCreateScheduleApplet : VisualApplet
	{
		#region Const String Declarations
		/// <summary>
		/// Control IDs. Methods read and write these controls through the *Containing helpers and
		/// GetDecoratedName, and OnMeterCheckChange matches the end of a posted source ID against
		/// three of them.
		/// </summary>
		private const string m_RECEIVERCODEEditBox = "ebReceiverCode";
		private const string m_SENDERCODEEditBox = "ebSenderCode";
		private const string m_SORTBYCOLUMNSDropDown = "ddSortByColumns";
		private const string m_EXPORTFILETEMPLATEDropDown = "ddExportFileTemplate";
		private const string m_ALLOWOUTSTANDINGCheckBox = "chkAllowOutStanding";
		private const string m_ROUTEGrid = "grdRoute";
		private const string m_EXCLUDEMETERSBILLEDCheckBox = "chkExcludeMetersBilled";
		private const string m_EXCLUDEMETERSSERVICEREQUESTCheckBox = "chkExcludeMetersServiceRequest";
		private const string m_EXCLUDEMETERSLASTREADINGCheckBox = "chkExcludeMetersLastReading";
		private const string m_EXCLUDEBILLEDDAYSEditBox = "ebExcludeBilledDays";
		private const string m_EXCLUDESRBEFOREDAYSEditBox = "ebExcludeServiceRequestBeforeDays";
		private const string m_EXCLUDESRAFTERDAYSEditBox = "ebExcludeServiceRequestAfterDays";
		private const string m_EXPORTLASTREADINGDAYSEditBox = "ebExportLastReadingDaysAgo";
		private const string m_EXPORTOPTIONSALLOWOUTSTANDINGCheckBox = "chkAllowOutstandingRoutes";
		private const string m_CONCATENATEROUTESCheckBox = "chkConcatenateRoutes";
        private const string m_DISABLEAUTOSCHEDULECheckBox = "chkDisableAutoScheduling";
        /// <summary>
        /// User control files for the tabs, loaded by FillTab under PagePath. The page path below
        /// starts with a slash because PageUrl joins it directly onto base.PagePath.
        /// </summary>
        private const string m_EXPORTOPTIONSPage = "WaterMeterExportCreateScheduleOptionsTab.ascx";
		private const string m_EXPORTROUTESPage = "WaterMeterExportCreateScheduleRoutesTab.ascx";
		private const string m_EXPORTEXCEPTIONSPage = "WaterMeterExportCreateScheduleExceptionsTab.ascx";
		private const string m_CREATECYCLEREADINGEXPORTPage = "/WaterMeterExportCreateSchedule.aspx";
		/// <summary>
		/// Monikers of components and child applets, passed to NewComponent,
		/// ServerApplication.NewComponent and CallChildApplet.
		/// </summary>
		private const string m_READINGEXPORTSETUPSMoniker = "Welririx.MeterManagement.Water.ReadingExportSetupCollection";
		private const string m_READINGEXPORTSETUPMoniker = "Welririx.MeterManagement.Water.ReadingExportSetup";
		private const string m_READINGEXPORTSCHEDULEMoniker = "Welririx.MeterManagement.Water.ReadingExportSchedule";
		private const string m_ROUTEMoniker = "Welririx.MeterManagement.Water.Route";
		private const string m_EXPORTDIRECTORYSEARCHMoniker = "Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet";
		/// <summary>
		/// Key of the export setup component in CompList. SetDefaultValues adds the component under
		/// this key, and every later GetByID lookup in the applet uses it.
		/// </summary>
		private const string m_READINGEXPORTSETUP = "ReadingExportSetup";
		/// <summary>
		/// Config node names given to IReadingExportSetup.GetConfigItems to fill the sort-by and
		/// template dropdowns.
		/// </summary>
		private const string m_NODESORTBYCOLUMNS = "SortByColumns";
		private const string m_NODETEMPLATE = "ExportTemplate";
		private const string m_PAGETitle = "Create Meter Reading Export Schedule";
		private const string m_ROUTESEARCHMoniker = "Welririx.MeterManagement.Water.WaterMeterExportRoutePopupApplet";
		/// <summary>
		/// Despite its name, this key stores the whole edited GridState.GridRow. OnUpdateRoute
		/// saves it, and OnConfirmOverwriteScheduledRoute reads it back after the Yes/No answer.
		/// </summary>
		private const string m_SVUpdatedRowRouteKey = "UpdatedRowRouteKey";
        /// <summary>
        /// Session flag mirroring the disable-auto-scheduling checkbox. InitView seeds it false,
        /// and OnChangeDisableAutoScheduling rewrites it on every toggle.
        /// </summary>
        private const string m_SVDisableAutoSchedule = "DisableAutoSchedule";
		#endregion

		#region Schedule Generation Result Codes
		/// <summary>
		/// Codes that GenerateSchedule may return in Result.Code. CreateReadingExportRouteSchedule
		/// maps each to a localized message naming the failing route; any other code is passed on
		/// unchanged.
		/// </summary>
		private const long m_NULLNEXTREADINGDATECode = 7528999;
		private const long m_INVALIDEXPORTDATECode = 7528998;
		private const long m_INVALIDTIMEINTERVALCode = 7528993;
		private const long m_NULLTIMEINTERVALUNITCode = 7528992;
		private const long m_INVALIDTIMEINTERVALUNITCode = 7528991;
		#endregion

		/// <summary>
		/// applet result codes
		/// </summary>
		public struct AppletResultCodes
		{
			/// <summary>
			/// Codes set on the Result objects this applet builds itself. They are kept apart from
			/// the schedule generation codes above.
			/// </summary>
			public static long NULLComponent = 0;
			public static long FAILEDOperation = 1;
			public static long NULLGridState = 2;
			public static long NOTFOUNDControl = 3;
			public static long FAILEDLoad = 4;
		}

		protected override void CleanUpStateSettings()
		{
			// The base cleanup runs first. Then both applet state values are dropped so a later
			// run of the page starts with no saved edited row and no stale flag.
			base.CleanUpStateSettings ();
			ClearStateValue(m_SVUpdatedRowRouteKey);
			ClearStateValue(m_SVDisableAutoSchedule);
		}

		protected override string PageUrl
		{
			get
			{
				// base.PagePath plus "/WaterMeterExportCreateSchedule.aspx" is the page that
				// InitView opens.
				return base.PagePath + m_CREATECYCLEREADINGEXPORTPage;
			}
		}

		/// <summary>
		/// SetDefaultValues method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			// The base defaults replace the initial Success, so a base failure is kept and the
			// setup error below is added to it rather than hiding it.
			result = base.SetDefaultValues();
			// An empty setup component is created here. It is filled only later, by
			// LoadReadingExportSetup during InitialLoad, so code that reads it before then sees an
			// unloaded component with a key of 1 or less.
			IReadingExportSetup objReadingExportSetup = NewComponent(m_READINGEXPORTSETUPMoniker, CurrentUser) as IReadingExportSetup;
			if(objReadingExportSetup != null)
			{
				// Registering the component here is what lets LoadReadingExportSetup copy data
				// into it and lets every handler find it by key.
				CompList.Add(objReadingExportSetup, m_READINGEXPORTSETUP);
			}
			else
			{
				// A component that cannot be created adds an error, and no setup is registered, so
				// every later setup lookup reports a null component.
				result = result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportSetup is NULL in SetDefaultvalues()");
			}
			return result;
		}

		#region VisualApplet virtual method overrides
		/// <summary>
		/// OnInitView method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;
			// Without this access right, no view page is set and no flag is saved, but the method
			// still returns Success.
			if(CurrentUser.HasAccess(47357))
			{
				result = SetViewPage(PageUrl,true);
				// OnUpdateRoute casts this state value directly to bool, so a stored value must
				// exist before the first grid edit posts back.
				SaveStateValue(m_SVDisableAutoSchedule,false);
			}
			return result;
		}

		/// <summary>
		/// This virtual method replaces OnInitialLoad() to allow for applets that don't support business components.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result = base.InitialLoad();
			if(result.IsSuccess)
			{
				 // The tab title and the setup load run only while everything before them has
				 // succeeded; a failed base load skips both.
				 result = result + SetViewTabTitle(m_PAGETitle);
			}
			if(result.IsSuccess)
			{
				// Fills the setup component that SetDefaultValues registered, which must already
				// be in CompList at this point.
				result = result + LoadReadingExportSetup();
			}
			return result;
		}
		#endregion
		#region Event Handler Methods
		/// <summary>
		/// OnUpdateRoute method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// This method checks for a change in values of NextReadingDate, TimeInterval and TimeIntervalUnit.
		/// After perfoming the necessary validations, this method updates the corresponding Route with the new NextReadingDate.
		/// If the DisableAutoScheduling flag is changed, the ExportDate is overwritten with the nulldefault.
		/// </summary>
		/// <returns></returns>
        public Result OnUpdateRoute()
		{
			Result result = Result.Success;
			// The grid state posted back with the edit. Its UpdatedRows hold the new cell values,
			// and its Data holds the rows the grid showed.
			GridState objExportSettingState = GetControlValueContaining(m_ROUTEGrid) as GridState;
			bool blnDisableAutoSchedule = (bool)GetStateValue(m_SVDisableAutoSchedule);
			// The current checkbox value, cast directly to bool, decides which of the branches
			// below runs.
			bool blnDisableAutoScheduleChecked= (bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox);

            if(objExportSettingState != null)
			{
				// Works on a table built from the grid data. Changes reach the grid only through
				// AddData at the end, and only if the result is still a success.
				DataTable dtExportRoutes = objExportSettingState.Data.ToTable();

                //New Updated row
                
                if(objExportSettingState.UpdatedRows.Count > 0)
				{
                    // Only the first updated row is handled. Its cells give the route key and the
                    // new next reading date, interval, unit and scheduled flag.
                    int iUpdatedRowRouteKey					= CastToInt(objExportSettingState.UpdatedRows[0].Cells["gcRouteKey"].Value);
					DateTime dtUpdatedRowNextReadingDate	= Convert.ToDateTime(objExportSettingState.UpdatedRows[0].Cells["gcNextReadingDate"].Value);
					int iUpdatedRowTimeInterval				= CastToInt(objExportSettingState.UpdatedRows[0].Cells["gcTimeInterval"].Value);
					string sUpdatedRowTimeIntervalUnit		= CastToString(objExportSettingState.UpdatedRows[0].Cells["gcTimeIntervalUnit"].Value);
					bool blnIsRouteScheduled				= StringToBoolean(CastToString(objExportSettingState.UpdatedRows[0].Cells["gcIsScheduled"].Value));

                    //Row that needs updating
					DataRow[] drUpdaterRow = dtExportRoutes.Select("gcRouteKey = " + iUpdatedRowRouteKey);

					// The table row with the same route key supplies the values compared with the
					// edit. For a scheduled route, it also supplies the values written back.
					DateTime dtUpdaterRowNextReadingDate	= Convert.ToDateTime(drUpdaterRow[0]["gcNextReadingDate"]);
					int iUpdaterRowTimeInterval				= CastToInt(drUpdaterRow[0]["gcTimeInterval"]);
					string sUpdaterRowTimeIntervalUnit		= CastToString(drUpdaterRow[0]["gcTimeIntervalUnit"]);


					DateTime dtUpdaterRowExportDate			= NullDefault.DateTimeDefault;
					dtUpdaterRowExportDate					= Convert.ToDateTime(drUpdaterRow[0]["gcExportDate"]);
                    string sUpdaterRowFrequency = CastToString(drUpdaterRow[0]["gcFrequency"]);

					// && binds tighter than ||. The branch runs when the row was found and the
					// date, interval or unit changed, or whenever auto scheduling is enabled. For
					// example, with the box unchecked and nothing changed, the route is still
					// validated and updated, or a confirmation is asked.
					if(drUpdaterRow.Length > 0 && ( dtUpdaterRowNextReadingDate != dtUpdatedRowNextReadingDate || iUpdaterRowTimeInterval != iUpdatedRowTimeInterval || sUpdaterRowTimeIntervalUnit != sUpdatedRowTimeIntervalUnit ) || (!blnDisableAutoScheduleChecked))
					{ 
						// If UpdatedRow is UnScheduled
						if(!blnIsRouteScheduled)
						{
							// For an unscheduled route, the fields are validated and written into
							// the table row. Only a fully valid set is written to the stored route
							// immediately, with true as the overwrite argument.
							bool blnValidFields = false;
							result	= result + ValidateScheduleFields(drUpdaterRow[0], dtUpdatedRowNextReadingDate, iUpdatedRowTimeInterval, sUpdatedRowTimeIntervalUnit, out blnValidFields);
							if(blnValidFields)
							{
								result	= result + UpdateRoute(dtUpdatedRowNextReadingDate, iUpdatedRowTimeInterval,sUpdatedRowTimeIntervalUnit, iUpdatedRowRouteKey,true);
							}
						}
							// If the selected updated row is scheduled
						else
						{
							// A scheduled route is not written yet. The row gets back its earlier
							// date, interval, unit and frequency, and the change waits for the
							// Yes/No answer.
							bool blnIsOutStanding = StringToBoolean(CastToString(objExportSettingState.UpdatedRows[0].Cells["gcIsOutStanding"].Value));
							drUpdaterRow[0]["gcNextReadingDate"] = dtUpdaterRowNextReadingDate;

							// With auto scheduling disabled, the restored row loses its export
							// date; otherwise its earlier export date is put back.
							if(blnDisableAutoScheduleChecked)
							{
								drUpdaterRow[0]["gcExportDate"]	 = NullDefault.DateTimeDefault;
							}
							else
							{
								drUpdaterRow[0]["gcExportDate"]	= dtUpdaterRowExportDate;
							}

							drUpdaterRow[0]["gcTimeInterval"]		= iUpdaterRowTimeInterval;
							drUpdaterRow[0]["gcTimeIntervalUnit"]	= sUpdaterRowTimeIntervalUnit;
							drUpdaterRow[0]["gcFrequency"]			= sUpdaterRowFrequency;

							// The edited row is kept in state because the confirmation callback
							// runs on a later postback and needs the values the user entered.
							SaveStateValue(m_SVUpdatedRowRouteKey,objExportSettingState.UpdatedRows[0]);

							if(blnIsOutStanding)
							{
								// Outstanding routes get a different confirmation text. Both
								// messages call OnConfirmOverwriteScheduledRoute with the user's
								// answer.
								result	+= DisplayMessage("OVERWRITTENOUTSTANDINGConfirmation","Update Route","OnConfirmOverwriteScheduledRoute", NullDefault.StringDefault, NullDefault.StringDefault);
							}
							else
							{
								result	+= DisplayMessage("OVERWRITTENConfirmation","Update Route","OnConfirmOverwriteScheduledRoute", NullDefault.StringDefault, NullDefault.StringDefault);
							}					
						}
					}
							// If nothing is changed and auto scheduling is disabled
					else if(blnDisableAutoScheduleChecked)
					{
						// Reached only with the disable box checked, since the condition above
						// takes every case where it is unchecked. The export date is cleared to
						// match.
						drUpdaterRow[0]["gcExportDate"] = NullDefault.DateTimeDefault;
					}
					if(result.IsSuccess)
					{
						// AcceptChanges marks the edited rows as unchanged before the table goes
						// back to the grid through AddData.
						dtExportRoutes.AcceptChanges();
						result = result + objExportSettingState.AddData(dtExportRoutes);					
					}				
				} 
			}
			else
			{
				// Replaces the result, because nothing else ran.
				result = new Result(this,AppletResultCodes.NULLGridState,ResultSeverity.Error, "GridState NOT FOUND in OnUpdateRoute().");
			}
			return result;
		}

        
		/// <summary>
		/// OnDeleteRoute method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Removes the selected deleted route(s) from the ExportRoutes grid.
		/// </summary>
		/// <returns></returns>
		public Result OnDeleteRoute()
		{
			Result result = Result.Success;
			GridState objExportSettingState = GetControlValueContaining(m_ROUTEGrid) as GridState;
			if(objExportSettingState != null)
			{
				// Only the first deleted key is handled, and only when the grid has data. A key
				// with no matching row leaves the grid as it is.
				if(objExportSettingState.DeletedKeys.Count > 0 && objExportSettingState.Data != null)
				{
					DataTable dtExportRoutes = objExportSettingState.Data.ToTable();
					// The key is joined into the Select filter text and compared with gcRouteKey.
					DataRow[] drDeletedRows = dtExportRoutes.Select("gcRouteKey = " + objExportSettingState.DeletedKeys[0]);
					if(drDeletedRows.Length > 0)
					{
						// The row is removed from the built table, and passing that table to
						// AddData is what updates the grid.
						dtExportRoutes.Rows.Remove(drDeletedRows[0]);
						result = result + objExportSettingState.AddData(dtExportRoutes);
					}
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NULLGridState,ResultSeverity.Error, "GridState NOT FOUND in OnDeleteRoute().");
			}
			return result;
		}
		
		/// <summary>
		/// OnAddReadingExportRoute method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Calls the WaterMeterExportRoutePopup applet with the current schedule's routeKeys in an array.
		/// The WaterMeterExportRoutePopup applet has a route search feature in which valid routes for selected Scope P1, P2, P3 can be browsed and added to the Export Setting View.
		/// The selected routes are added in the OnCloseReadingExportRoute callback method.
		/// </summary>
		/// <returns></returns>
		public Result OnAddReadingExportRoute()
		{
			Result result = Result.Success;
			// The keys of the routes already in the grid are collected and passed to the popup
			// together with the allow-outstanding flag.
			ArrayList aExportRouteKeys = new ArrayList();	
			object objControl = GetControlValueContaining(m_ROUTEGrid);
			if(objControl != null)
			{
				GridState objExportRouteState = objControl as GridState;
				if(objExportRouteState.Data != null)
				{
					// Reads the grid data's underlying table, so every row in it contributes its
					// route key.
					foreach(DataRow drRoute in objExportRouteState.Data.Table.Rows)
					{
						aExportRouteKeys.Add(drRoute["gcRouteKey"]);
					}	
				}
				object objAllowOutstandingControl = GetControlValueContaining(m_ALLOWOUTSTANDINGCheckBox);
				if(objAllowOutstandingControl != null)
				{
					// The checkbox value is turned into text and then into a bool.
					bool blnAllowOutstanding = StringToBoolean(CastToString(objAllowOutstandingControl));
					// The popup receives its arguments in this order: the allow-outstanding flag,
					// then the key list. When it closes, it calls OnCloseReadingExportRoute, which
					// expects a GridState as the first argument.
					result = CallChildApplet(m_ROUTESEARCHMoniker,new EventDelegate(OnCloseReadingExportRoute), new object[]{blnAllowOutstanding,aExportRouteKeys});
				}
				else
				{
					result = new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control grdRoute NOT FOUND in OnAddReadingExportRoute().");
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control chkAllowOutStanding NOT FOUND in OnAddReadingExportRoute().");
			}
			return result;
		}

		/// <summary>
		/// OnCloseReadingExportRoute method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// This method retrieves the gridState contatining the list of selected from the WaterMeterExportRoutePopup applet.
		/// Each selected Route is added to the ExportRoutes grid.
		/// </summary>
		/// <param name="p_objParams"></param>
		/// <returns></returns>
		public Result OnCloseReadingExportRoute(params object[] p_objParams)
		{
			Result result = Result.Success;
			try
			{
				// With no arguments, or with a first argument that is not a GridState, the grid is
				// left unchanged and Success is returned.
				if(p_objParams != null && p_objParams.Length > NullDefault.IntDefault && p_objParams[0] is GridState)
				{
					GridState objSelectedExportRoutes = p_objParams[0] as GridState;
					object objControl = GetControlValueContaining(m_ROUTEGrid);
					if(objControl != null)
					{
						GridState objReadingExportRouteState = objControl as GridState;
						if(objReadingExportRouteState.Data != null)
						{
							DataTable dtReadingExportRoutes = objReadingExportRouteState.Data.ToTable();
							IReadingExportSchedule objReadingExportSchedule = NewComponent(m_READINGEXPORTSCHEDULEMoniker, CurrentUser) as IReadingExportSchedule;
							if(objReadingExportSchedule != null)
							{
								// Each row selected in the popup becomes a new grid row. Popup
								// cells are read by internal column ID and copied to the matching
								// grid columns.
								foreach(GridState.GridRow objSelectedExportRouteRow in objSelectedExportRoutes.SelectedRows)
								{
									DataRow drExportRoute					= dtReadingExportRoutes.NewRow();
									drExportRoute["gcRouteKey"]				= CastToInt(objSelectedExportRouteRow.Cells.GetByInternalColumnID("RouteKey").Value);
									drExportRoute["gcRouteCycleCode"]		= CastToString(objSelectedExportRouteRow.Cells.GetByInternalColumnID("RouteCycleCode").Value);
									drExportRoute["gcRouteId"]				= CastToString(objSelectedExportRouteRow.Cells.GetByInternalColumnID("RouteId").Value);
									drExportRoute["gcRouteDescription"]		= CastToString(objSelectedExportRouteRow.Cells.GetByInternalColumnID("RouteDescription").Value);
									
									DateTime dtNextReadingDate				= NullDefault.DateTimeDefault;
									// A missing date stays at NullDefault.DateTimeDefault.
									// GetExportDate treats that as no date, so the export date
									// also stays at the default.
									if(objSelectedExportRouteRow.Cells.GetByInternalColumnID("NextReadingDate").Value != null)
									{
										dtNextReadingDate = Convert.ToDateTime(objSelectedExportRouteRow.Cells.GetByInternalColumnID("NextReadingDate").Value);
									}
									drExportRoute["gcNextReadingDate"]		= dtNextReadingDate;
									int iTimeInterval;
									string sTimeIntervalUnit;
									string sFrequency;
									DateTime dtExportDate;

									// These defaults remain when auto scheduling is disabled, so
									// such routes arrive with no interval, unit, frequency or
									// export date.
									iTimeInterval = NullDefault.IntDefault;
									sTimeIntervalUnit = NullDefault.StringDefault;
									sFrequency  = NullDefault.StringDefault;
									dtExportDate = NullDefault.DateTimeDefault;


									// With auto scheduling enabled, the popup's interval and unit
									// are copied, the frequency text is built from them, and the
									// export date is derived from the next reading date and the
									// setup's day offset.
									if(!(bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox))
									{
										iTimeInterval							= CastToInt(objSelectedExportRouteRow.Cells.GetByInternalColumnID("TimeInterval").Value);
										sTimeIntervalUnit						= CastToString(objSelectedExportRouteRow.Cells.GetByInternalColumnID("TimeIntervalUnit").Value);												
											
										GetFrequency(iTimeInterval,sTimeIntervalUnit,out sFrequency);

										GetExportDate(dtNextReadingDate,out dtExportDate);
									}
									drExportRoute["gcTimeInterval"]			= iTimeInterval;
									drExportRoute["gcTimeIntervalUnit"]			= sTimeIntervalUnit;
									drExportRoute["gcFrequency"]			= sFrequency;
									drExportRoute["gcExportDate"]			= dtExportDate;

									// The outstanding flag is stored as a bool, so the
									// "gcIsOutStanding = True" filters in OnChangeAllowOutStanding
									// and OnConfirmCreateAlreadyScheduledRouteSchedule can match
									// it.
									drExportRoute["gcIsOutStanding"]		= StringToBoolean(CastToString(objSelectedExportRouteRow.Cells.GetByInternalColumnID("IsOutStanding").Value));
									// The route is loaded to learn whether it is already scheduled
									// for export. A failed load adds its failure to the result,
									// and the row is still added with gcIsScheduled left unset.
									IRoute objRoute = ServerApplication.NewComponent(m_ROUTEMoniker,CurrentUser) as IRoute;
									if(objRoute != null)
									{
                                        objRoute.RouteKey = CastToInt(objSelectedExportRouteRow.Cells.GetByInternalColumnID("RouteKey").Value);
										result = result + objRoute.LoadByKey();
										if(result.IsSuccess)
										{
											// This scheduled flag later decides whether
											// DefaultSaveRule asks for an overwrite confirmation
											// and whether OnUpdateRoute defers an edit.
											drExportRoute["gcIsScheduled"] = objRoute.IsScheduledForExport;
										}																				
									}
									// The row is added, accepted and pushed to the grid on every
									// pass, so rows added before a later failure stay in the grid.
									dtReadingExportRoutes.Rows.Add(drExportRoute);
									dtReadingExportRoutes.AcceptChanges();
									objReadingExportRouteState.AddData(dtReadingExportRoutes);
								}
							}
							else
							{
								result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSchedule component is NULL in OnCloseReadingExportRoute().");
							}
						}
						else
						{
							result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "ReadingExportRoutes Grid Data NOT FOUND in OnCloseReadingExportRoute().");
						}
					}
					else
					{
						result = new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control grdRoute NOT FOUND in OnCloseReadingExportRoute().");
					}
				}
			}
			catch(Exception ex)
			{
				// Any exception thrown while building rows replaces the result with its message.
				result = new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, ex.Message);
			}
			return result;
		}
		
		/// <summary>
		/// OnClickExportOptionsTab method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// This load the WaterMeterExportCreateScheduleOptionsTab.ascx in the Options Tab.
		/// Sets the values of SortByColumns, ExportFileTemplate and Options from the ReadingExportSetup component.
		/// </summary>
		/// <returns></returns>
		public Result OnClickExportOptionsTab()
		{
			Result result = Result.Success;
			// The options tab control is loaded into the tab strip first; its dropdowns and
			// checkboxes must exist before SetExportOptions fills them.
			result = result + FillTab("tpCycleMeterExport", "tabExportOptions", PagePath + "/" + m_EXPORTOPTIONSPage);
			if(result.IsSuccess)
			{
				result = result + SetExportOptions();
			}
			// The focus command is added regardless of the outcome of the steps above.
			result = result + Page.AddCommand(new CmdSetFocus(GetDecoratedName(m_EXPORTFILETEMPLATEDropDown)));
			return result;
		}

		/// <summary>
		/// OnClickRoutesTab method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// This load the WaterMeterExportCreateScheduleRoutesTab.ascx in the Routes Tab.
		/// Enables Importwaiting control based on AllowOutstandingRoutes Property of the ReadingExportSetup component,
		/// Loads a blank ExportRoutes grid.
		/// </summary>
		/// <returns></returns>
		public Result OnClickRoutesTab()
		{
			Result result = Result.Success;
			// Loads the routes tab control. Then, depending on the setup, it enables the
			// outstanding checkbox or hides a column. Finally, it gives the grid an empty table
			// with the column set the other methods index by name.
			result = result + FillTab("tpCycleMeterExport", "tabRoutes", PagePath + "/" + m_EXPORTROUTESPage);
			if(result.IsSuccess)	
			{
				// This is an assignment, not +. The result here replaces the tab fill result,
				// which had to be a success to reach this line.
				result = EnableAllowOutstandingControl();
			}
			if(result.IsSuccess)
			{
				result = result + LoadBlankReadingExportGrid();
			}
			return result;
		}
		#endregion

		/// <summary>
		/// OnChangeAllowOutStanding method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// This method changes the ImportWaiting property of the ReadingExportSetup component.
		/// If the ImportWaiting check is unchecked, all the ImportWaiting routes are removed from the grid.
		/// </summary>
		/// <returns></returns>
		public Result OnChangeAllowOutStanding()
		{
			Result result = Result.Success;
			object objAllowOutStandingControl = GetControlValueContaining(m_ALLOWOUTSTANDINGCheckBox);
			if(objAllowOutStandingControl != null)
			{
				// The setup flag changes first so a later save copies it into the schedule. Only
				// unchecking removes rows; checking leaves the grid alone.
				bool blnAllowOutStanding = StringToBoolean(CastToString(objAllowOutStandingControl));
				result = SetExportOptionsAllowOutstanding(blnAllowOutStanding);
				if(result.IsSuccess)
				{
					if(!blnAllowOutStanding)
					{
						GridState objExportRouteState = GetControlValueContaining(m_ROUTEGrid) as GridState;
						if(objExportRouteState != null)
						{
							DataTable dtExportRoutes = objExportRouteState.Data.ToTable();
							if(dtExportRoutes.Rows.Count > 0)
							{				
								// Every route with gcIsOutStanding true is removed, and the table
								// is accepted before it goes back to the grid. With no such
								// routes, the grid is not touched.
								DataRow[] drImportWaitingRoutes = dtExportRoutes.Select("gcIsOutStanding = True");
								if(drImportWaitingRoutes.Length > NullDefault.IntDefault)
								{
									foreach(DataRow drRow in drImportWaitingRoutes)
									{
										dtExportRoutes.Rows.Remove(drRow);
									}
									dtExportRoutes.AcceptChanges();
									objExportRouteState.AddData(dtExportRoutes);
								}
							}
						}
						else
						{
							result = result + new Result(this,AppletResultCodes.NULLGridState,ResultSeverity.Error, "Grid State NOT FOUND in OnChangeAllowOutStanding().");
						}
					}
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control grdRoute NOT FOUND in OnChangeAllowOutStanding().");
			}
			return result;
		}

		/// <summary>
		/// OnConfirmCreateAlreadyScheduledRouteSchedule method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// If Importwating routes are to be overwritten with current selected dates, display the message Yes or No.
		/// If Yes, Call the CreateReadingExportRouteSchedule method, populate the ReadingExportSchedule with ScheduleParameters and Generate Schedule for selected routes.
		/// </summary>
		/// <param name="p_objInput"></param>
		/// <returns></returns>
		public Result OnConfirmCreateAlreadyScheduledRouteSchedule(params object[] p_objInput)
		{
			Result result = Result.Success;
			// Callback of the overwrite confirmation raised by DefaultSaveRule. Any answer other
			// than "Yes", or no answer, does nothing and returns Success.
			if(p_objInput != null && p_objInput.Length >0 && CastToString(p_objInput[0]).Equals("Yes"))
			{
				GridState objExportRouteState = GetControlValueContaining(m_ROUTEGrid) as GridState;
				if(objExportRouteState != null)
				{
					DataTable dtExportRoutes					= objExportRouteState.Data.ToTable();
					DataRow[] drImportWaitingRoutes				= dtExportRoutes.Select("gcIsOutStanding = True");
					IReadingExportSetup objReadingExportSetup	= CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
					
					// A missing setup counts as not allowing outstanding routes, so any
					// outstanding route then blocks creation.
					bool blnAllowOutstandingRoutes = false;
					if(objReadingExportSetup != null)
						blnAllowOutstandingRoutes = objReadingExportSetup.IsAllowOutstandingRoutes;
					string sRouteIDs			= NullDefault.StringDefault;
					
					// Builds the ID list for the message. For IDs A and B, the loop gives "A, B,
					// ", the last two characters are cut, and the list becomes "( A, B )".
					if(drImportWaitingRoutes.Length > 0)
					{
						foreach(DataRow drImportWaitingRoute in drImportWaitingRoutes)
						{
							sRouteIDs = sRouteIDs +  drImportWaitingRoute["gcRouteId"].ToString() + ", ";
						}
						sRouteIDs = sRouteIDs.Substring(0, sRouteIDs.Length - 2);
						sRouteIDs = "( " + sRouteIDs + " )";
					}

					// With no outstanding routes, the schedule is created at once. If the setup
					// does not allow outstanding routes, only a prompt with no callback is shown,
					// so nothing is created. If they are allowed, a second Yes/No question is
					// routed to OnConfirmCreateOverOutstanding.
					if(drImportWaitingRoutes.Length == NullDefault.IntDefault)
					{
						result = result + CreateReadingExportRouteSchedule();
					}
					else if (drImportWaitingRoutes.Length  > NullDefault.IntDefault && !blnAllowOutstandingRoutes)
					{
						result = result + DisplayMessage("OUTSTANDINGPrompt","Create Reading Export Schedule", NullDefault.StringDefault, sRouteIDs, NullDefault.StringDefault); 
					}
					else
					{	
						result = result +	DisplayMessage("OUTSTANDINGConfirmation","Create Reading Export Schedule","OnConfirmCreateOverOutstanding", sRouteIDs, NullDefault.StringDefault);
					}
				}
				else
				{
					result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "ImportWaitingRoutes State NOT FOUND in OnConfirmCreateOutStandingExportRouteSchedule().");	
				}
			}
			return result;
		}

		/// <summary>
		/// OnConfirmOverwriteScheduledRoute method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Updates the Selected Route after checking for the validity of Route fields.
		/// </summary>
		/// <param name="p_objInput"></param>
		/// <returns></returns>
		public Result OnConfirmOverwriteScheduledRoute(params object[] p_objInput)
		{
			Result result = Result.Success;
			// Callback of the overwrite confirmation raised by OnUpdateRoute for a scheduled
			// route. Only "Yes" goes on.
			if(p_objInput != null && p_objInput.Length >0 && CastToString(p_objInput[0]).Equals("Yes"))
			{
				GridState objExportRouteState = GetControlValueContaining(m_ROUTEGrid) as GridState;
				if(objExportRouteState != null)
				{
					DataTable dtExportRoutes		= objExportRouteState.Data.ToTable();
					// The GridRow that OnUpdateRoute saved carries the values the user entered
					// before the grid row was restored.
					object objUpdatedValues = GetStateValue(m_SVUpdatedRowRouteKey);
					if(objUpdatedValues != null)
					{
						GridState.GridRow objUpdatedGridRow	= objUpdatedValues as GridState.GridRow;
						int iUpdatedRowRouteKey					= CastToInt(objUpdatedGridRow.Cells["gcRouteKey"].Value);
						DateTime dtUpdatedRowNextReadingDate	= Convert.ToDateTime(objUpdatedGridRow.Cells["gcNextReadingDate"].Value);
						int iUpdatedRowTimeInterval				= CastToInt(objUpdatedGridRow.Cells["gcTimeInterval"].Value);
						string sUpdatedRowTimeIntervalUnit		= CastToString(objUpdatedGridRow.Cells["gcTimeIntervalUnit"].Value);

						try
						{
							DataRow[] drUpdaterRows = dtExportRoutes.Select("gcRouteKey = " + iUpdatedRowRouteKey);
							if(drUpdaterRows.Length > 0)
							{						
								DataRow drUpdaterRow = drUpdaterRows[0];
								bool blnValidFields = false;
								// Validation writes the valid fields into the table row. Only a
								// fully valid set is written to the stored route, this time with
								// false as the overwrite argument.
								result = result + ValidateScheduleFields(drUpdaterRow, dtUpdatedRowNextReadingDate, iUpdatedRowTimeInterval, 
									sUpdatedRowTimeIntervalUnit, out blnValidFields);
							
								if(result.IsSuccess)
								{
									if(blnValidFields)
									{
										result = result + UpdateRoute(dtUpdatedRowNextReadingDate, iUpdatedRowTimeInterval,
											sUpdatedRowTimeIntervalUnit, iUpdatedRowRouteKey,false);
									}
								}	
								if(result.IsSuccess)
								{
									// The row is marked unscheduled, accepted and sent back to the
									// grid. The saved row is cleared only after the grid accepts
									// the data, so a failure here leaves it in state.
									drUpdaterRow["gcIsScheduled"]			= false;
									drUpdaterRow.Table.AcceptChanges();
									dtExportRoutes.AcceptChanges();
									result = result + objExportRouteState.AddData(dtExportRoutes);
									if(result.IsSuccess)
									{
										ClearStateValue(m_SVUpdatedRowRouteKey);
									}
								}
							}
							else
							{
								result = result + new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "Updated ExportRoutes row NOT FOUND in OnConfirmOverwriteScheduledRoute().");
							}
						}
						catch(Exception ex)
						{
							// An exception while validating or updating replaces the result with
							// its message.
							result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, ex.Message);
					
						}
					}
					else
					{
						result = result + new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "Updated ExportRoutes state NOT FOUND in OnConfirmOverwriteScheduledRoute().");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// OnConfirmCreateOverOutstanding method for the <code>WaterMeterExportCreateScheduleApplet</code>		
		/// If OverOutstanding is clicked, populate the ReadingExportSchedule with ScheduleParameters and Generate Schedule for selected routes.
		/// </summary>
		/// <param name="p_objInput"></param>
		/// <returns></returns>
		public Result OnConfirmCreateOverOutstanding(params object[] p_objInput)
		{
			Result result = Result.Success;
			if(p_objInput != null && p_objInput.Length >0 && CastToString(p_objInput[0]).Equals("Yes"))
			{	
				// Creates the schedule once the user agrees to create it over outstanding routes;
				// any other answer does nothing.
				result = result + CreateReadingExportRouteSchedule() ;	
			}		
			return result;
		}

		/// <summary>
		/// DefaultSaveRule method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Checks if any control values on the export applet page are null
		/// Checks SenderCode and ReceiverCode for special characters
		/// If auto scheduling is disabled, the schedule is created for all grid rows.
		/// If already scheduled routes are present, the overwrite confirmation is displayed first.
		/// Otherwise the schedule is created for all grid rows.
		/// </summary>
		/// <returns></returns>
		public override Result DefaultSaveRule()
		{
			Result result = Result.Success;
			GridState objExportRouteState = GetControlValueContaining(m_ROUTEGrid) as GridState;
			if(objExportRouteState != null)
			{
				DataTable dtExportRoutes = objExportRouteState.Data.ToTable();//--DataSource of the grid  ExportRoutes Grid

				// An empty grid shows a message instead of saving.
				if(dtExportRoutes.Rows.Count > NullDefault.IntDefault)
				{
					// When ValidatePageControls returns false, the save ends with Success and no
					// schedule.
					if(ValidatePageControls())
					{
						bool blnSplCharFound;
						// The setup's sender and receiver codes must be letters and digits only.
						// If either is not, validation messages are shown beside the edit boxes
						// and the save stops.
						result = ValidateSpecialCharacters(out blnSplCharFound);

						if(result.IsSuccess && !blnSplCharFound)
						{
							try
							{
								DataRow[] drOverwrittenRoutes = dtExportRoutes.Select("gcIsScheduled = True");
                                // With auto scheduling disabled, the schedule is created
                                // immediately, with neither the overwrite check nor the
                                // outstanding check.
                                if ((bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox))
                                {
                                    result = result + CreateReadingExportRouteSchedule();
                                    return result;
                                }

                                string sOverwrittenRouteIDsToDisplay;
								// Scheduled routes are listed in the "( A, B )" form, and the save
								// waits for a Yes. That answer reaches
								// OnConfirmCreateAlreadyScheduledRouteSchedule, where outstanding
								// routes are checked next.
								if(drOverwrittenRoutes.Length > NullDefault.IntDefault)
								// If overwritten routes exist, all importwaiting routes are scheduled now after overwrite confirmation
								{
									sOverwrittenRouteIDsToDisplay  = NullDefault.StringDefault;	
									foreach(DataRow drOverWrittenRoute in drOverwrittenRoutes)
									{
										sOverwrittenRouteIDsToDisplay = sOverwrittenRouteIDsToDisplay +  drOverWrittenRoute["gcRouteId"].ToString() + ", ";
									}
									sOverwrittenRouteIDsToDisplay = sOverwrittenRouteIDsToDisplay.Substring(0, sOverwrittenRouteIDsToDisplay.Length - 2);
									sOverwrittenRouteIDsToDisplay = "( " + sOverwrittenRouteIDsToDisplay + " )";
									result = result + DisplayMessage("OVERWRITTENConfirmation", "Create Reading Export Schedule", "OnConfirmCreateAlreadyScheduledRouteSchedule", sOverwrittenRouteIDsToDisplay, NullDefault.StringDefault);	
								}
								else
								{
									// With no scheduled routes, the schedule is created here; the
									// outstanding-route checks in the confirmation callback are
									// not reached on this path.
									result = result + CreateReadingExportRouteSchedule();						
								}
							}
							catch(Exception ex)
							{
								result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, ex.Message);
							}
						}
					}
				}
				else
				{
					// Asks the user to add at least one route; nothing is saved.
					result = result + DisplayMessage("NOTSELECTEDExportRoute","Create Water Cycle Meter Export Schedule", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
				}
			}
			else
			{
				result = result + new Result(this,AppletResultCodes.NULLGridState,ResultSeverity.Error, "Grid State NOT FOUND in DefaultSaveRule().");
			}

			return result;
		}

		/// <summary>
		/// OnMeterCheckChange method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// If ExcludeBilled is checked, ExcludeBilledDays is enabled and required, else disabled and cleared.
		/// If ExcludeServiceRequest is checked, ExcludeSRBeforeDays and ExcludeSRAfterDays are enabled and required, else disabled and cleared.
		/// If ExcludeLastReading is checked, ExportLastReadingDays is enabled and required, else disabled and cleared.
		/// </summary>
		/// <returns></returns>
		public Result OnMeterCheckChange()
		{
			Result result = Result.Success;
			// SourceID names the checkbox that posted back. It carries a decorated prefix, which
			// is why the tests below use EndsWith.
			string sSourceID			= VContext.SourceID;
			object objCBControlValue	= GetControlValueContaining(sSourceID);
		
			if(objCBControlValue != null)
			{
				// The control value is cast directly to bool. A source matching none of the three
				// names changes nothing and returns Success.
				bool blnControlChecked = (bool) objCBControlValue;
				if(sSourceID.EndsWith(m_EXCLUDEMETERSBILLEDCheckBox))
				{	
					result = EnableControl(blnControlChecked, m_EXCLUDEBILLEDDAYSEditBox);
				}
				else if(sSourceID.EndsWith(m_EXCLUDEMETERSSERVICEREQUESTCheckBox))
				{	
					// Both service request day boxes follow the one checkbox; the second is set
					// only if the first succeeded.
					result = EnableControl(blnControlChecked, m_EXCLUDESRBEFOREDAYSEditBox);
					if(result.IsSuccess)
					{
						result = result + EnableControl(blnControlChecked, m_EXCLUDESRAFTERDAYSEditBox);
					}
				}
				else if(sSourceID.EndsWith(m_EXCLUDEMETERSLASTREADINGCheckBox))
				{
					result = EnableControl(blnControlChecked, m_EXPORTLASTREADINGDAYSEditBox);
				}
			}
			else
			{
				// The source control's value could not be read, so no field state changes.
				result = new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control " + sSourceID +" NOT FOUND in OnMeterCheckChange().");
			}
			
			return result;
		}

		/// <summary>
		/// OnClickExportDirectoryPath method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Calls the child folder path applet -- DirectoryFolderPathSearchApplet
		/// </summary>
		/// <returns></returns>
		public Result OnClickExportDirectoryPath()
		{
			Result result = Result.Success;
			// The current directory text is passed to the folder picker, and
			// OnCloseExportDirectoryPath receives the picked folder.
			result = result + CallChildApplet(m_EXPORTDIRECTORYSEARCHMoniker, new EventDelegate(OnCloseExportDirectoryPath),GetControlValueContaining("ebExportDirectoryPath"));
			return result;
		}

		/// <summary>
		/// OnCloseExportDirectoryPath method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Sets the selected folder in the child to the parent's textbox.
		/// </summary>
		/// <param name="p_objFileInfo"></param>
		/// <returns></returns>
		public Result OnCloseExportDirectoryPath(params object[] p_objFileInfo)
		{
			Result result = Result.Success;
			if(p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault)
			{
				// The first returned value, as text, becomes the directory path. With no value,
				// the box is left unchanged.
				result = result + SetControlValueContaining("ebExportDirectoryPath",CastToString(p_objFileInfo[0]));
			}
			return result;
		}

		/// <summary>
		/// CreateReadingExportRouteSchedule method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Populates the ReadingExportSchedule object with the parameters --ExportType , ExportDirectoryPath, TemplateFile,
		/// SenderCode, ReceiverCode, SortByColumns, IsConcatRoutesToOneFile.
		/// Generates the schedule for all Routes in the ExportRoutes grid.
		/// On successful generation, displays the confirmation message and closes the applet.
		/// </summary>
		/// <returns></returns>
		private Result CreateReadingExportRouteSchedule()
		{
			Result result = Result.Success;
			GridState objReadingExportRouteState = GetControlValueContaining(m_ROUTEGrid) as GridState;
			if(objReadingExportRouteState != null)
			{
				DataTable dtExportRoutes = objReadingExportRouteState.Data.ToTable();
				// A fresh schedule component is filled from the setup and, unless auto scheduling
				// is disabled, from the task server config, before GenerateSchedule runs.
				IReadingExportSchedule objReadingExportSchedule = NewComponent(m_READINGEXPORTSCHEDULEMoniker,CurrentUser) as IReadingExportSchedule;
				
				if(objReadingExportSchedule != null)
				{
					string sRouteID = NullDefault.StringDefault;

					// This assignment replaces the earlier Success. A setup that is missing or not
					// loaded stops the creation here.
					result = GetReadingExportSetupValues(objReadingExportSchedule);
					if(result.IsSuccess)
					{
						bool blnIsValidTaskServerDetails = true;

                        // With auto scheduling disabled, the task server details are skipped and
                        // the valid flag stays true, so generation still runs.
                        if ((bool) GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox))
                        {
                            objReadingExportSchedule.DisableAutoScheduling = true;
                        }

                        else
                        {
                            // Missing config entries show a message that can still leave the
                            // result a success. In that case the valid flag comes back false and
                            // generation is skipped.
                            result = result + SetReadingExportTaskServerDetails(objReadingExportSchedule, out blnIsValidTaskServerDetails);
                            objReadingExportSchedule.DisableAutoScheduling = false;
                        }
                        if(result.IsSuccess)
						{
							if(blnIsValidTaskServerDetails)
							{
								// Generation takes the whole grid table. On failure, sRouteID
								// comes back naming the route that caused it.
								result = result + objReadingExportSchedule.GenerateSchedule(dtExportRoutes, ref sRouteID);
								if(result.IsSuccess)
								{
									result = result + DisplayMessage("MeterExportScheduled","Create Meter Export Schedule ",
										NullDefault.StringDefault,NullDefault.StringDefault, NullDefault.StringDefault);
									// On success, the confirmation is shown and the view is
									// closed.
									result = result + CloseView();
								}
								else
								{	
									Result appendResult = Result.Success;
									// A known code shows a localized message prefixed with "Route
									// [id] ", for example "Route [R7] " followed by the text for a
									// missing next reading date. Other codes are rebuilt with this
									// applet as the source.
									if(result.Code == m_NULLNEXTREADINGDATECode)
									{
										appendResult = DisplayMessage("NULLNextReadingDate","Create Water Cycle Meter Export Schedule", NullDefault.StringDefault, "Route [" + sRouteID + "] ", NullDefault.StringDefault);
									}
                                    else if (result.Code == m_INVALIDEXPORTDATECode)
									{
                                        appendResult = DisplayMessage("INVALIDExportDate", "Create Water Cycle Meter Export Schedule", NullDefault.StringDefault, "Route [" + sRouteID + "] ", NullDefault.StringDefault);			
									}
									else if(result.Code == m_INVALIDTIMEINTERVALCode)
									{
										appendResult = DisplayMessage("INVALIDTimeInterval","Create Water Cycle Meter Export Schedule", NullDefault.StringDefault, "Route [" + sRouteID + "] ", NullDefault.StringDefault);			
									}
									else if(result.Code == m_INVALIDTIMEINTERVALUNITCode)
									{
										appendResult = DisplayMessage("INVALIDTimeIntervalUnit","Create Water Cycle Meter Export Schedule", NullDefault.StringDefault, "Route [" + sRouteID + "] ", NullDefault.StringDefault);			
									}
									else if(result.Code == m_NULLTIMEINTERVALUNITCode)
									{
										appendResult = DisplayMessage("NULLTimeIntervalUnit","Create Water Cycle Meter Export Schedule", NullDefault.StringDefault, "Route [" + sRouteID + "] ", NullDefault.StringDefault);			
									}
									else
									{
										appendResult = new Result(this,result.Code, result.Severity, result.Description);
									}
									// The returned result becomes the outcome of showing the
									// message. For the known codes, the caller therefore sees a
									// success once the message is displayed.
									result = appendResult;	
								}
							}
						}
					}
				}
				else
				{
					result = result + new Result(this,AppletResultCodes.NULLGridState,ResultSeverity.Error, "GridState NOT FOUND in CreateReadingExportRouteSchedule().");
				}
			}
			else
			{
				result = result + new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "SelectedExportRoutes State is NOT FOUND in CreateReadingExportRouteSchedule().");
			}
			return result;
		}				

		/// <summary>
		/// SetReadingExportTaskServerDetails method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Sets the ServerKey, TaskType, Moniker and TaskName of the ReadingExportSchedule object.
		/// </summary>
		/// <param name="objReadingExportSchedule"></param>
		/// <param name="p_blnValid"></param>
		/// <returns></returns>
		private Result SetReadingExportTaskServerDetails(IReadingExportSchedule objReadingExportSchedule, out bool p_blnValid)
		{
			Result result = Result.Success;
			Hashtable htReadingExportInputs;
		
			htReadingExportInputs = new Hashtable();

			MeterManagementConfig objMeterManagementConfig = (MeterManagementConfig)ServerApplication.ConfigContext.GetConfig("MeterManagement");
			// Reads the "WaterMeterExportCreateScheduleInputs" list from the MeterManagement
			// config. A missing list leaves the table empty, so the checks below fail on
			// CommitNumber.
			EnumConfigElement objReadingExportScheduleInputs = objMeterManagementConfig.Config.GetEnumElement("WaterMeterExportCreateScheduleInputs");

			if(objReadingExportScheduleInputs!=null)
			{
				foreach(ValueConfigElement objInput in objReadingExportScheduleInputs.Enums)
				{
					// Each entry maps its ID to its value. Hashtable.Add throws on a repeated ID.
					htReadingExportInputs.Add(objInput.ID,objInput.Value);
				}
			}

			// CommitNumber, TaskName and Moniker must each be present and not blank. The blnValid
			// guards make only the first missing one show a message. TaskType is copied without a
			// check.
			bool blnValid = true;
			//CommitNumber not null
			if(htReadingExportInputs["CommitNumber"] == null || CastToString(htReadingExportInputs["CommitNumber"]).Trim().Equals(NullDefault.StringDefault))
			{
				result = result + DisplayMessage("NOTFOUNDCommitNumber",NullDefault.StringDefault,NullDefault.StringDefault,NullDefault.StringDefault, NullDefault.StringDefault);
				blnValid = false;
			}
			//TaskName not null
			if(result.IsSuccess)
			{
				if(htReadingExportInputs["TaskName"] == null || CastToString(htReadingExportInputs["TaskName"]).Trim().Equals(NullDefault.StringDefault))
				{
					if(blnValid)
					{
						result = result + DisplayMessage("NOTFOUNDTaskName",NullDefault.StringDefault,NullDefault.StringDefault,NullDefault.StringDefault, NullDefault.StringDefault);
						blnValid = false;
					}
				}
			}
			//Moniker not null
			if(result.IsSuccess)
			{
				if(htReadingExportInputs["Moniker"] == null || CastToString(htReadingExportInputs["Moniker"]).Trim().Equals(NullDefault.StringDefault))
				{
					if(blnValid)
					{
						result = result + DisplayMessage("NOTFOUNDMoniker",NullDefault.StringDefault,NullDefault.StringDefault,NullDefault.StringDefault, NullDefault.StringDefault);
						blnValid = false;
					}
				}
			}
			//BatchManagerDefaultServer
			IServer objServer = BatchManagerConfig.GetDefaultServer(CurrentUser);
			// No default batch server gives a Fatal result with code 100 and a localized text.
			// Otherwise the server's key is added to the table, which throws if the config list
			// already held a ServerKey entry.
			if(objServer == null)
			{
				string sMessage = ServerApplication.Strings.LoadLocalString("NoBatchManagerServer",this);
				result = result + new Result(this,100, ResultSeverity.Fatal,sMessage);
			}
			else
			{
				htReadingExportInputs.Add("ServerKey",objServer.ServerKey);
			}

			if(result.IsSuccess)
			{
				if(blnValid)
				{
					// The task details reach the schedule only when the result is a success and
					// all three checks passed. p_blnValid gives the caller the outcome even when
					// the result is a success.
					objReadingExportSchedule.Schedule.Server.ServerKey = CastToInt(htReadingExportInputs["ServerKey"]);
					objReadingExportSchedule.Schedule.Task.TaskName = CastToString(htReadingExportInputs["TaskName"]);
					objReadingExportSchedule.Schedule.Task.TaskType = CastToString(htReadingExportInputs["TaskType"]);
					objReadingExportSchedule.Schedule.Task.Moniker = CastToString(htReadingExportInputs["Moniker"]);
				}
			}

			p_blnValid = blnValid;
			return result;
		}

		/// <summary>
		/// GetReadingExportSetupValues method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Sets the ExportType, ExportDirectoryPath , ExportTemplateFile, SenderCode, ReceiverCode, SortByColumns, IsConcatRoutesToOneFile from 
		/// ReadingExportSetup to ReadingExportSchedule.
		/// </summary>
		/// <param name="objReadingExportSchedule"></param>
		/// <returns></returns>
		private Result GetReadingExportSetupValues(IReadingExportSchedule objReadingExportSchedule)
		{
			Result result = Result.Success;	
			IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
			if(objReadingExportSetup != null)
			{
				// A key above 1 is taken to mean a loaded setup. Otherwise nothing is copied and
				// an error is returned.
				if(objReadingExportSetup.ReadingExportSetupKey > 1)
				{
					string sExportDirectoryPath = objReadingExportSetup.ExportDirectoryPath;
					// The directory path gets a trailing backslash unless it already ends in a
					// backslash or a slash: "exports" becomes "exports\", and "exports/" is kept.
					if(!sExportDirectoryPath.EndsWith("\\") && !sExportDirectoryPath.EndsWith("/"))
					{
						sExportDirectoryPath = sExportDirectoryPath + "\\";
					}

					// The setup's export type, day offset, file, codes, sort, concatenation,
					// outstanding and exclusion settings are copied one by one. The setup's
					// IsExcludeMetersWithoutAccount maps to the schedule's
					// IsExcludeMetersWithNoAccount.
					objReadingExportSchedule.ExportType						= objReadingExportSetup.ExportType;
					objReadingExportSchedule.DaysBeforeNextReadingDay		= objReadingExportSetup.DaysBeforeNextReadingDay;
					objReadingExportSchedule.ExportDirectoryPath			= sExportDirectoryPath;
					objReadingExportSchedule.ExportTemplateFile				= objReadingExportSetup.ExportTemplateFile;
					objReadingExportSchedule.SenderCode						= objReadingExportSetup.SenderCode;
					objReadingExportSchedule.ReceiverCode					= objReadingExportSetup.ReceiverCode;
					objReadingExportSchedule.SortByColumns					= objReadingExportSetup.SortByColumns;			
					objReadingExportSchedule.IsConcatRoutesToOneFile		= objReadingExportSetup.IsConcatRoutesToOneFile;
					objReadingExportSchedule.IsAllowOutstandingRoutes       = objReadingExportSetup.IsAllowOutstandingRoutes;
					objReadingExportSchedule.IsDeletePreviousFileVersion    = objReadingExportSetup.IsDeletePreviousFileVersion;
					objReadingExportSchedule.IsFileArchivedFlag             = objReadingExportSetup.IsFileArchivedFlag;
					objReadingExportSchedule.IsExcludeBilled				= objReadingExportSetup.IsExcludeBilled;
					objReadingExportSchedule.ExcludeBilledBeforeDays        = objReadingExportSetup.ExcludeBilledBeforeDays;
					objReadingExportSchedule.IsExcludeServiceRequest        = objReadingExportSetup.IsExcludeServiceRequest;
					objReadingExportSchedule.ExcludeServiceRequestBeforeDays= objReadingExportSetup.ExcludeServiceRequestBeforeDays;
					objReadingExportSchedule.ExcludeServiceRequestAfterDays = objReadingExportSetup.ExcludeServiceRequestAfterDays;	
					objReadingExportSchedule.IsExcludeLastReadMeters        = objReadingExportSetup.IsExcludeLastReadMeters;
					objReadingExportSchedule.ExcludeLastReadBeforeDays      = objReadingExportSetup.ExcludeLastReadBeforeDays;
					objReadingExportSchedule.IsExcludeNewMeters				= objReadingExportSetup.IsExcludeNewMeters;
					objReadingExportSchedule.IsExcludeMetersWithZeroUsage	= objReadingExportSetup.IsExcludeMetersWithZeroUsage;
					objReadingExportSchedule.IsExcludeMetersWithZeroReading = objReadingExportSetup.IsExcludeMetersWithZeroReading;
					objReadingExportSchedule.IsExcludeMetersWithNoAccount	= objReadingExportSetup.IsExcludeMetersWithoutAccount;
					objReadingExportSchedule.IsExcludeExceptionMeters		= objReadingExportSetup.IsExcludeExceptionMeters;
				}
				else
				{
					// The component exists but holds no loaded setup, so the schedule is left
					// unfilled.
					result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "ReadingExportSetup NOT FOUND in GetReadingExportSetupValues().");
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetup State is NULL in GetReadingExportSetupValues().");
			}
			return result;
		}

		/// <summary>
		/// GetExportDate method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Calculates the ExportDate by calculating the date that is DaysBeforeNextReadingDay before the NextReadingDate 
		/// using Getbusinessdays static method.
		/// </summary>
		/// <param name="p_dtNextReadingDate"></param>
		/// <param name="p_dtExportDate"></param>
		/// <returns></returns>
		private Result GetExportDate(DateTime p_dtNextReadingDate, out DateTime p_dtExportDate)
		{
			Result result = Result.Success;
			DateTime dtExportDate = NullDefault.DateTimeDefault;
			// A next reading date equal to the default means no date. The export date then stays
			// at the default and the result is Success.
			if(!p_dtNextReadingDate.Equals(NullDefault.DateTimeDefault))
			{
				IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
				if(objReadingExportSetup != null)
				{
					// A setup that is not loaded also leaves the default export date with a
					// Success result.
					if(objReadingExportSetup.ReadingExportSetupKey > 1)
					{
						// Example: a next reading date on the 20th with a DaysBeforeNextReadingDay
						// of 3 gives the 17th. That date is then replaced by the first date
						// DateUtils.GetBusinessDays returns for it.
						dtExportDate = p_dtNextReadingDate.AddDays(-objReadingExportSetup.DaysBeforeNextReadingDay);
						System.DateTime[] dtBusinessDays = null;
						try
						{
							result = DateUtils.GetBusinessDays(ref dtBusinessDays,dtExportDate,0,-1,true,CurrentUser);
							if(result.IsSuccess)
							{
								if(dtBusinessDays != null && dtBusinessDays.Length > NullDefault.IntDefault)
								{
									// Only the first returned business day is used. If none is
									// returned, an error is added and the unadjusted date stays in
									// the out value.
									dtExportDate = dtBusinessDays[0];
								}
								else
								{
									result = result + new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "Valid ExportDate was NOT FOUND in GetExportDate().");
								}
							}
						}
						catch(Exception ex)
						{
							result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, ex.Message);
						
						}
					}
				}
				else
				{
					result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetup component is NULL in GetExportDate().");
				}
			}
			// The out value is set on every path, including failures, so callers always receive a
			// date.
			p_dtExportDate = dtExportDate;
			return result;
		}
		
		/// <summary>
		/// GetFrequency method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Builds the Frequency text from TimeInterval and TimeIntervalUnit.
		/// </summary>
		/// <param name="p_iTimeInterval"></param>
		/// <param name="p_sTimeIntervalUnit"></param>
		/// <param name="p_sFrequency"></param>
		private void GetFrequency(int p_iTimeInterval, string p_sTimeIntervalUnit, out string p_sFrequency)
		{
			string sFrequency = NullDefault.StringDefault;
			// Builds "interval unit" text. For example, 3 and "Week" give "3 Week"; 3 with a
			// default unit gives "3" once the trailing space is trimmed; an interval not above
			// NullDefault.IntDefault with "Week" gives just "Week".
			if(p_iTimeInterval > NullDefault.IntDefault)
			{
				sFrequency = p_iTimeInterval + " ";
			}
			if(p_sTimeIntervalUnit != NullDefault.StringDefault)
			{
				sFrequency += p_sTimeIntervalUnit;
			}
			else
			{
				// Removes the space left after the interval when no unit follows it.
				sFrequency = sFrequency.TrimEnd(' ');
			}
			p_sFrequency = sFrequency;
		}	

		/// <summary>
		/// LoadBlankReadingExportGrid method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Loads a blank grid refreshing the view filled with previous values.
		/// </summary>
		/// <returns></returns>
		private Result LoadBlankReadingExportGrid()
		{
			Result result = Result.Success;
			// The blank table defines the name and type of every grid column the handlers index by
			// name. gcIsScheduled and gcIsOutStanding are bool columns, so Select filters such as
			// "gcIsOutStanding = True" work on them.
			DataTable dtTable = new DataTable();
			dtTable.Columns.Add(new DataColumn("gcRouteKey",typeof(int)));
			dtTable.Columns.Add(new DataColumn("gcRouteCycleCode",typeof(string)));
			dtTable.Columns.Add(new DataColumn("gcRouteId",typeof(string)));
			dtTable.Columns.Add(new DataColumn("gcRouteDescription",typeof(string)));
			dtTable.Columns.Add(new DataColumn("gcNextReadingDate",typeof(DateTime)));
			dtTable.Columns.Add(new DataColumn("gcTimeInterval",typeof(int)));
			dtTable.Columns.Add(new DataColumn("gcTimeIntervalUnit",typeof(string)));
			dtTable.Columns.Add(new DataColumn("gcFrequency",typeof(string)));
			dtTable.Columns.Add(new DataColumn("gcExportDate",typeof(DateTime)));
			dtTable.Columns.Add(new DataColumn("gcIsScheduled",typeof(bool)));
			dtTable.Columns.Add(new DataColumn("gcIsOutStanding",typeof(bool)));
			Grid grdRoute = FindControl(m_ROUTEGrid) as Grid;
			if(grdRoute != null)
			{
				// The empty table goes to the grid found on the page, not to the posted grid
				// state.
				grdRoute.AddData(dtTable);
			}
			else
			{
				result = result + new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control grdRoute NOT FOUND in LoadBlankReadingExportGrid().");	
			}
			return result;
		}

        /// <summary>
        /// OnChangeDisableAutoScheduling method is fired when the onpostback of DisableAutoScheduling checkbox
        /// is detected. When checked, this method hides the ExportDate column, makes TimeInterval, TimeIntervalUnit and Frequency not required and clears the ExportDates.
        /// When unchecked, the ExportDates are set to NextReadingDate minus DaysBeforeNextReadingDay for all Grid rows with a Next reading date.
        /// The Grid is then refreshed.
        /// </summary>
        /// <returns></returns>
        public Result OnChangeDisableAutoScheduling()
        {
            Result result = Result.Success;
            GridState objExportRouteState = GetControlValueContaining(m_ROUTEGrid) as GridState;
            if (objExportRouteState != null)
            {
                // When checked, the flag is saved, the export date column is hidden, and interval,
                // unit and frequency become optional.
                if ((bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox))
                {
                    SaveStateValue(m_SVDisableAutoSchedule, true);
                    objExportRouteState.Columns["gcExportDate"].HideAlways = true;
                    objExportRouteState.Columns["gcTimeInterval"].Required = false;
                    objExportRouteState.Columns["gcTimeIntervalUnit"].Required = false;
                    objExportRouteState.Columns["gcFrequency"].Required = false;
                    objExportRouteState.Columns["gcNextReadingDate"].Required = false;
                    
                    // Changes go directly into the grid's underlying table, and the Refresh below
                    // shows them.
                    DataTable dtExportRoutes = objExportRouteState.Data.Table;
                    foreach (DataRow drExportRow in dtExportRoutes.Rows)
                    {
                        drExportRow["gcExportDate"] = NullDefault.DateTimeDefault;
                    }
                    dtExportRoutes.AcceptChanges();
                }
                else
                {
                    // When unchecked, the column and the requirements come back, and each row with
                    // a next reading date gets a freshly derived business-day export date.
                    objExportRouteState.Columns["gcExportDate"].HideAlways = false;
                    objExportRouteState.Columns["gcTimeInterval"].Required = true;
                    objExportRouteState.Columns["gcTimeIntervalUnit"].Required = true;
                    objExportRouteState.Columns["gcFrequency"].Required = true;
                    // The next reading date column is optional in both states.
                    objExportRouteState.Columns["gcNextReadingDate"].Required = false;

                    SaveStateValue(m_SVDisableAutoSchedule, false);
                    DataTable dtExportRoutes = objExportRouteState.Data.Table;
                    foreach (DataRow drExportRow in dtExportRoutes.Rows)
                    {
                        DateTime dtExportDate = NullDefault.DateTimeDefault;
                        DateTime dtNextReadingDate = Convert.ToDateTime(drExportRow["gcNextReadingDate"]);
                        if (dtNextReadingDate != NullDefault.DateTimeDefault)
                        {
                            // A row whose export date cannot be derived keeps its current value.
                            // Its failure is added to the result, and the loop continues with the
                            // next row.
                            Result objRowResult = GetExportDate(dtNextReadingDate, out dtExportDate);
                            result = result + objRowResult;
                            if (objRowResult.IsSuccess)
                            {
                                drExportRow["gcExportDate"] = dtExportDate;
                            }
                        }
                    }
                    dtExportRoutes.AcceptChanges();
                }
                // The Refresh result is added to everything gathered in the loop above.
                result = result + objExportRouteState.Refresh(true);
            }
            return result;
        }

		/// <summary>
		/// UpdateRoute method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Updates the Selected Routes with the values of NextScheduledDate , TimeInterval and TimeIntervalUnit.
		/// </summary>
		/// <param name="p_dtNextReadingDate"></param>
		/// <param name="p_iTimeInterval"></param>
		/// <param name="p_sTimeIntervalUnit"></param>
		/// <param name="p_iRouteKey"></param>
		/// <param name="p_blnOverWritten"></param>
		/// <returns></returns>
        private Result UpdateRoute(DateTime p_dtNextReadingDate, int p_iTimeInterval, string p_sTimeIntervalUnit, int p_iRouteKey, bool p_blnOverWritten)
		{
			Result result = Result.Success;
			// Writes the new schedule fields directly to the stored route, outside the grid.
			IRoute objRoute = NewComponent(m_ROUTEMoniker,CurrentUser) as IRoute;
			if(objRoute != null)
			{
				objRoute.RouteKey = p_iRouteKey;
				// A load that succeeds but finds no data is reported as an error rather than as a
				// successful update.
				result = objRoute.LoadByKey();
				if(result.IsSuccess)
				{
					if(!result.IsNoDataFound)
					{
						objRoute.NextScheduledDateTime	= p_dtNextReadingDate;
                        objRoute.TimeInterval           = p_iTimeInterval;
                        // Enum.Parse throws for a string that names no TimeUnit member. Callers
                        // reach this point only after ValidateScheduleFields has accepted the
                        // unit.
                        objRoute.TimeIntervalUnit       = (TimeUnit) (Enum.Parse(typeof(TimeUnit),p_sTimeIntervalUnit));
						// The overwrite flag is passed through: true from OnUpdateRoute for
						// unscheduled routes, false from the overwrite confirmation.
						result = result + objRoute.UpdateScheduledRoute(p_blnOverWritten);
					}
					else
					{
						result = result + new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "Route Data NOT FOUND in UpdateRouteNextReadingDate().");
					}
				}
				else
				{
					result = result + new Result(this,AppletResultCodes.FAILEDLoad,ResultSeverity.Error, "Route load FAILED in UpdateRouteNextReadingDate().");
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "Route component is NULL in UpdateRouteNextReadingDate().");
			}
			return result;
		}

		/// <summary>
		/// ValidateExportDate method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Validates the ExportDate to determine if it is in the past.
		/// </summary>
		/// <param name="p_dtExportDate"></param>
		/// <param name="p_blnValidExportDate"></param>
		/// <returns></returns>
		private Result ValidateExportDate(DateTime p_dtExportDate, out bool p_blnValidExportDate)
		{
			Result result = Result.Success;
			bool blnValidExportDate = true;
			// Only dates before today are invalid; a date of today passes. The result is always
			// Success, and the out flag carries the answer.
			if(p_dtExportDate < DateTime.Now.Date)
			{
				blnValidExportDate = false;
			}
			p_blnValidExportDate = blnValidExportDate;
			return result;
		}

		/// <summary>
		/// ValidateTimeInterval method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Validates the TimeInterval value to determine if it is a non zero numeric.
		/// Allows Time interval to be 0 if disablescheule is checked.
		/// </summary>
		/// <param name="p_iTimeInterval"></param>
		/// <param name="p_blnValidTimeInterval"></param>
		/// <returns></returns>
		private Result ValidateTimeInterval(int p_iTimeInterval, out bool p_blnValidTimeInterval)
		{
			Result result = Result.Success;
			bool blnValidTimeInterval = true;
            // With auto scheduling enabled, the interval must exceed NullDefault.IntDefault; with
            // it disabled, any value passes. The checkbox is read directly, not from the saved
            // state flag.
            bool blnDisableAutoSchedule = (bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox);
			if(!blnDisableAutoSchedule && p_iTimeInterval <= NullDefault.IntDefault)
			{
				blnValidTimeInterval = false;
			}
			p_blnValidTimeInterval = blnValidTimeInterval;
			return result;
		}

		/// <summary>
		/// ValidateTimeIntervalUnit method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Validates the TimeIntervalUnit to be other than None
		/// </summary>
		/// <param name="p_sTimeIntervalUnit"></param>
		/// <param name="p_blnValidTimeIntervalUnit"></param>
		/// <returns></returns>
		private Result ValidateTimeIntervalUnit(string p_sTimeIntervalUnit, out bool p_blnValidTimeIntervalUnit)
		{
			Result result = Result.Success;
			// The result is always Success; the out flag carries the answer.
			bool blnValidTimeIntervalUnit = true;

			// A unit string that does not name a TimeUnit member, the empty string included, is
			// as invalid as None.
			TimeUnit objTimeIntervalUnitEnum;
			if(!System.Enum.TryParse(p_sTimeIntervalUnit, out objTimeIntervalUnitEnum) || objTimeIntervalUnitEnum.Equals(TimeUnit.None))
			{
				blnValidTimeIntervalUnit = false;
			}
			p_blnValidTimeIntervalUnit = blnValidTimeIntervalUnit;
			return result;
		}

		/// <summary>
		/// ValidateScheduleFields method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Checks validity of the ExportDate, TimeInterval, TimeIntervalUnit.
		/// Calculates the Frequency from TimeInterval and TimeIntevalUnit.
		/// </summary>
		/// <param name="p_drUpdaterRow"></param>
		/// <param name="p_dtNextReadingDate"></param>
		/// <param name="p_iTimeInterval"></param>
		/// <param name="p_sTimeIntervalUnit"></param>
		/// <param name="p_blnValidFields"></param>
		/// <returns></returns>
        private Result ValidateScheduleFields(DataRow p_drUpdaterRow, DateTime p_dtNextReadingDate, int p_iTimeInterval, string p_sTimeIntervalUnit, out bool p_blnValidFields)
		{
			Result result = Result.Success;
			// Starts false. Only the path where the date, interval and unit all pass sets it to
			// true.
			bool areRoutesFieldsValid = NullDefault.BoolDefault;

			DateTime dtExportDate = NullDefault.DateTimeDefault;
			// With auto scheduling disabled, no export date is derived, the date check is skipped,
			// and the default date is written into the row.
			if(! (bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox))
			{
				result = GetExportDate(p_dtNextReadingDate, out dtExportDate);
			}

			// A failed export date derivation skips every check and leaves the fields invalid.
			if(result.IsSuccess)
			{
				bool blnValidExportDate = true;
				if (!(bool)GetControlValueContaining(m_DISABLEAUTOSCHEDULECheckBox))
				{
					result = result + ValidateExportDate(dtExportDate, out blnValidExportDate);
				}
				if(result.IsSuccess)
				{
					if(blnValidExportDate)
					{					
						// Each valid field is written into the row as soon as it is checked, so a
						// partly valid edit leaves the valid parts in the row.
						p_drUpdaterRow["gcExportDate"] = dtExportDate;
						p_drUpdaterRow["gcNextReadingDate"]	= p_dtNextReadingDate;
					}
					else
					{
                        // A failed check shows its message and takes the display result as the
                        // result. The method can therefore return Success with the out flag false.
                        result = DisplayMessage("INVALIDExportDate", "Update Route", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
					}
				}
				bool blnValidTimeInterval;
				result = result + ValidateTimeInterval(p_iTimeInterval, out blnValidTimeInterval);
				if(result.IsSuccess)
				{
					if(blnValidTimeInterval)
					{
						p_drUpdaterRow["gcTimeInterval"] = p_iTimeInterval;
						string sFrequency;
						GetFrequency(p_iTimeInterval, p_sTimeIntervalUnit, out sFrequency);
						p_drUpdaterRow["gcFrequency"] = sFrequency;
					}
					else
					{
						// A message is shown only for the first failed check: the interval message
						// needs a valid date, and the unit message needs a valid date and
						// interval.
						if(blnValidExportDate)
						{
							result = DisplayMessage("INVALIDTimeInterval", "Update Route", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
						}
					}
				}
				bool blnValidTimeIntervalUnit;
				result = result + ValidateTimeIntervalUnit(p_sTimeIntervalUnit, out blnValidTimeIntervalUnit);
				if(result.IsSuccess)
				{
					if(blnValidTimeIntervalUnit)
					{
						// Frequency is built again here, so the row ends up holding the text for
						// the final interval and unit pair.
						p_drUpdaterRow["gcTimeIntervalUnit"] = p_sTimeIntervalUnit;
						string sFrequency;
						GetFrequency(p_iTimeInterval, p_sTimeIntervalUnit, out sFrequency);
						p_drUpdaterRow["gcFrequency"] = sFrequency;
					}
					else
					{
						if(blnValidExportDate)
						{
							if(blnValidTimeInterval)
							{
								result = DisplayMessage("INVALIDTimeIntervalUnit", "Update Route", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
							}
						}
					}
				}
				if(result.IsSuccess)
				{
					if(blnValidTimeInterval)
					{
						if(blnValidTimeIntervalUnit)
						{
							if(blnValidExportDate)
							{
								areRoutesFieldsValid = true;
							}
						}
					}
				}
			}
			// Callers act on this flag rather than on the result to decide whether to update the
			// route.
			p_blnValidFields = areRoutesFieldsValid;
			return result;
		}

		/// <summary>
		/// EnableAllowOutstandingControl method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// If Allows Export of Import-Waiting Route to Export Schedule is true, then enables and checks the control.
		/// Else hides the Import Waiting Column.
		/// </summary>
		/// <returns></returns>
        private Result EnableAllowOutstandingControl()
		{
			Result result = Result.Success;
			IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
			if(objReadingExportSetup != null)
			{
				// If outstanding routes are allowed, the outstanding checkbox is enabled and
				// ticked through client commands. If not, the grid's gcIsScheduled column is
				// hidden.
				if(objReadingExportSetup.IsAllowOutstandingRoutes)
				{
					result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ALLOWOUTSTANDINGCheckBox), "enabled", true));
					if(result.IsSuccess)
					{
						result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ALLOWOUTSTANDINGCheckBox), "checked", true));
					}
				}
				else
				{
					result = result + HideImportWaitingColumn();
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetup is NULL in EnableAllowOutstandingControl().");
			}
			return result;
		}

		/// <summary>
		/// EnableControl method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Depending on the state of the control of the parent checkbox,
		/// sets the child control to enabled state.
		/// </summary>
		/// <param name="p_blnControlChecked"></param>
		/// <param name="p_sControlID"></param>
		/// <returns></returns>
		private Result EnableControl(bool p_blnControlChecked, string p_sControlID)
		{
			Result result = Result.Success;
			if(!p_blnControlChecked)
			{
				// Unchecking first clears the box's value to NullDefault.IntDefault. Then enabled
				// and Required both follow the checkbox, so a checked box makes the field enabled
				// and required.
				result = SetControlValueContaining(p_sControlID, NullDefault.IntDefault);
			}
			if(result.IsSuccess)
			{
				result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(p_sControlID), "enabled", p_blnControlChecked));
			}
			if(result.IsSuccess)
			{
				result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(p_sControlID), "Required", p_blnControlChecked));
			}
			return result;
		}

		/// <summary>
		/// EnableExportOptionsControls method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Enables the option controls based on ReadingExportSetup component values.
		/// </summary>
		/// <param name="p_objReadingExportSetup"></param>
		/// <returns></returns>
		private Result EnableExportOptionsControls(IReadingExportSetup p_objReadingExportSetup)
		{
			Result result = Result.Success;			
			// Each option checkbox, and the day boxes under it, is enabled from the setup's
			// matching flag. The steps stop after the first failed command.
			result = Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_CONCATENATEROUTESCheckBox),"enabled",
				p_objReadingExportSetup.IsConcatRoutesToOneFile));
			if(result.IsSuccess)
			{
				result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEMETERSBILLEDCheckBox),"enabled",
					p_objReadingExportSetup.IsExcludeBilled));
				if(result.IsSuccess)
				{
					result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEBILLEDDAYSEditBox),"enabled",
						p_objReadingExportSetup.IsExcludeBilled));
				}
			}
			if(result.IsSuccess)
			{
				result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEMETERSSERVICEREQUESTCheckBox),"enabled",
					p_objReadingExportSetup.IsExcludeServiceRequest));
				if(result.IsSuccess)
				{
					result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDESRBEFOREDAYSEditBox),"enabled",
						p_objReadingExportSetup.IsExcludeServiceRequest));
				}
				if(result.IsSuccess)
				{
					result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDESRAFTERDAYSEditBox),"enabled",
						p_objReadingExportSetup.IsExcludeServiceRequest));
				}
			}
			if(result.IsSuccess)
			{
				result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEMETERSLASTREADINGCheckBox),"enabled",
					p_objReadingExportSetup.IsExcludeLastReadMeters));
				if(result.IsSuccess)
				{
					result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXPORTLASTREADINGDAYSEditBox),"enabled",
						p_objReadingExportSetup.IsExcludeLastReadMeters));
				}
			}
			return result;
		}

		/// <summary>
		/// HideImportWaitingColumn method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Hides the gcIsScheduled column of the grid if ReadingExportSetup.AllowOutstandingRoutes == false.
		/// </summary>
		/// <returns></returns>
		private Result HideImportWaitingColumn()
		{
			Result result = Result.Success;
			Grid grdRoute = FindControl(m_ROUTEGrid) as Grid;
			if(grdRoute != null)
			{
				// Sets HideAlways on the gcIsScheduled column of the page grid.
				grdRoute.Columns["gcIsScheduled"].HideAlways = true;
			}
			else
			{
				result = result + new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control grdRoute NOT FOUND in HideImportWaitingColumn()");		
			}
			return result;
		}

		/// <summary>
		/// LoadReadingExportSetup method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Loads the ReadingExportSetup component that contains the new defaults for the ExportType and ExportDirectoryPath
		/// </summary>
		/// <returns></returns>
		private Result LoadReadingExportSetup()
		{
			Result result = Result.Success;
			if(result.IsSuccess)
			{
				IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
				if(objReadingExportSetup != null)
				{
					IReadingExportSetupCollection objReadingExportSetups = NewComponent(m_READINGEXPORTSETUPSMoniker,CurrentUser) as IReadingExportSetupCollection;
					if(objReadingExportSetups != null)
					{
						// Only setups of the meter reading export type are fetched.
						result = objReadingExportSetups.GetReadingExportSetup(ExportType.MeterReading);
					}
					else
					{
						result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetups component is NULL in LoadExportOptions().");
					}
					if(result.IsSuccess)
					{
						// With at least one setup returned, the first is used.
						if(objReadingExportSetups.Count > NullDefault.IntDefault)
						{
							// The first meter reading setup returned is copied into the component
							// that SetDefaultValues added, so later CompList lookups see the
							// loaded values.
							result = result + objReadingExportSetup.CopyFrom(objReadingExportSetups[0]);							
						}
						else
						{
							// With no stored setup, a message is shown and the view is closed, so
							// the page cannot be used without a setup.
							result = result	+ DisplayMessage("NOTFOUNDExportSetup","Create Reading Export Schedule",
								NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
							if(result.IsSuccess)
							{
								CloseView();
							}
						}
					}
					else
					{
						result = result + new Result(this,AppletResultCodes.FAILEDLoad,ResultSeverity.Error, "ReadingExportSetups load FAILED in LoadExportOptions().");
					}
				}
				else
				{
					result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetup component is NULL in LoadExportOptions().");
				}
			}
			return result;
		}

		/// <summary>
		/// PopulateControl method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Populates the dropdown controls with values passed in p_htDropDownItems and sets the current selected item based on the type of the dropdown.
		/// </summary>
		/// <param name="p_sDropDownType"></param>
		/// <param name="p_htDropDownItems"></param>
		/// <param name="p_objReadingExportSetup"></param>
		/// <returns></returns>
		private Result PopulateControl(string p_sDropDownType, Hashtable p_htDropDownItems, IReadingExportSetup p_objReadingExportSetup)
		{
			Result result = Result.Success;
			DropDownBox ddControl = FindControl(p_sDropDownType) as DropDownBox;
			if(ddControl != null)
			{
				// Each key and value pair becomes one item. Hashtable enumeration order is not
				// defined, so the item order is not fixed. An empty table is an error.
				if(p_htDropDownItems.Count >0)
				{
					IDictionaryEnumerator idEnum = p_htDropDownItems.GetEnumerator();
					while(idEnum.MoveNext())
					{
						ddControl.AddItem(new DropDownItem(CastToString(idEnum.Key), CastToString(idEnum.Value), ""));
					}
					// The template and sort dropdowns select the setup's current value; any other
					// dropdown ID gets items with no selection.
					if(p_sDropDownType == m_EXPORTFILETEMPLATEDropDown)
					{
						ddControl.SelectedValue = p_objReadingExportSetup.ExportTemplateFile;
					}
					else if(p_sDropDownType == m_SORTBYCOLUMNSDropDown)
					{
						ddControl.SelectedValue = p_objReadingExportSetup.SortByColumns;
					}
				}
				else
				{
					result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, p_sDropDownType + "  DropDown Items were NOT FOUND in PopulateControl().");
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Control " + p_sDropDownType + " NOT FOUND in PopulateControl().");
			}
			return result;
		}

		/// <summary>
		/// SetExportOptions method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Populates the ExportFileTemplate and SortByColumns DropDown
		/// Enables the option controls based on the ReadingExportSetup component.
		/// </summary>
		/// <returns></returns>
		private Result SetExportOptions()
		{
			Result result = Result.Success;
			IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
			if(objReadingExportSetup != null)
			{
				if(objReadingExportSetup.ReadingExportSetupKey > 1)
				{
					Hashtable htTemplates = new Hashtable();
					// Sort columns are filled before templates. Both use one Hashtable, which is
					// cleared between the two reads.
					result = objReadingExportSetup.GetConfigItems(m_NODESORTBYCOLUMNS,ref htTemplates);
					if(result.IsSuccess)
					{
						result = result + PopulateControl(m_SORTBYCOLUMNSDropDown,htTemplates, objReadingExportSetup);
					}
					if(result.IsSuccess)
					{
						htTemplates.Clear();
						result = result +  objReadingExportSetup.GetConfigItems(m_NODETEMPLATE,ref htTemplates);
						if(result.IsSuccess)
						{
							result = result + PopulateControl(m_EXPORTFILETEMPLATEDropDown,htTemplates,objReadingExportSetup);
						}
					}
					if(result.IsSuccess)
					{
						// Checkbox states are set only after both dropdowns are filled.
						result = result + EnableExportOptionsControls(objReadingExportSetup);
					}
				}
				else
				{
					result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "ReadingExportSetup data NOT FOUND in SetExportOptions()");
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetup component is NULL in SetExportOptions()");
			}
			return result;
		}
		
		/// <summary>
		/// SetExportOptionsAllowOutstanding method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Sets the import waiting property of the ReadingExportSetup component based on whether the controls value.
		/// </summary>
		/// <param name="p_blnAllowOutStanding"></param>
		/// <returns></returns>
		private Result SetExportOptionsAllowOutstanding(bool p_blnAllowOutStanding)
		{
			Result result = Result.Success;
			IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
			if(objReadingExportSetup != null)
			{
				// Only the in-memory component changes. GetReadingExportSetupValues copies it into
				// the schedule at save, and OnConfirmCreateAlreadyScheduledRouteSchedule reads it
				// to allow or block outstanding routes.
				objReadingExportSetup.IsAllowOutstandingRoutes = p_blnAllowOutStanding;
			}
			else
			{
                result = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportSetup is NULL in SetExportOptionsAllowOutstanding().");
			}
			return result;
		}

		/// <summary>
		/// CheckSpecialCharacters method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Validates the parameter p_sControlValue against existance of any special characters
		/// </summary>
		/// <param name="p_sControlValue"></param>
		/// <param name="p_blnSplCharFound"></param>
		/// <returns></returns>
		private Result CheckSpecialCharacters(string p_sControlValue, out bool p_blnSplCharFound)
		{
			Result result = Result.Success;
			bool blnSplCharFound = NullDefault.BoolDefault;
			// Matches any character outside ASCII letters and digits. "AB12" passes, "AB-12" and
			// "AB 12" are flagged, and an empty string is not flagged.
			Regex objRegex = new Regex("[^a-zA-Z0-9]");
			if(objRegex != null)
			{
				blnSplCharFound = objRegex.IsMatch(p_sControlValue);
			}
			else
			{
				result = result + new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "AlphaNumericPattern is NULL in CheckSpecialChararacters().");
			}
			p_blnSplCharFound = blnSplCharFound;
			return result;
		}
		
		/// <summary>
		/// DisplayMessage method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Display messages correcsponding to the p_sMsgId
		/// </summary>
		/// <param name="p_sMsgID"></param>
		/// <param name="p_sTitle"></param>
		/// <param name="p_sDelegateName"></param>
		/// <param name="p_sAppend"></param>
		/// <param name="p_sControlId"></param>
		/// <returns></returns>
		private Result DisplayMessage(string p_sMsgID, string p_sTitle, string p_sDelegateName, string p_sAppend, string p_sControlId)
		{
			Result result = Result.Success;
			string message =  p_sMsgID;
			// The message starts as the ID and is replaced by the localized text loaded for that
			// ID.
			result = ServerApplication.Strings.LoadLocalString(ref message, this, p_sMsgID );			
			if(result.IsSuccess)
			{
				if(!p_sAppend.Equals(NullDefault.StringDefault))
				{
					// Appended text goes in front of the message, separated by a space, for
					// example a route list "( A, B )" followed by the text.
					message = p_sAppend + " " + message;
				}
				// With no callback name, a titled message box is shown, or a validation message
				// beside the control when a control ID is given. Known callback names open a
				// Yes/No box, defaulting to No, wired to that method; any other name shows
				// nothing.
				if(p_sDelegateName.Equals(NullDefault.StringDefault))
				{
					if(p_sControlId.Equals(NullDefault.StringDefault))
					{
						result = result + OpenMessageBox(p_sTitle, message, Page);
					}
					else
					{
						result = result + Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_sControlId), message));
					}
				}
				else if(p_sDelegateName.Equals("OnConfirmCreateAlreadyScheduledRouteSchedule"))
				{
					result = result + OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(OnConfirmCreateAlreadyScheduledRouteSchedule), CmdShowMessageBox.MessageBoxButton.No);
				}
				else if(p_sDelegateName.Equals("OnConfirmOverwriteScheduledRoute"))
				{
					result = result + OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.YesNo, new EventDelegate(OnConfirmOverwriteScheduledRoute), CmdShowMessageBox.MessageBoxButton.No);
				}
				else if(p_sDelegateName.Equals("OnConfirmCreateOverOutstanding"))
				{
					result = result + OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.YesNo,  new EventDelegate(OnConfirmCreateOverOutstanding), CmdShowMessageBox.MessageBoxButton.No);
				}
			}
			return result;
		}

		/// <summary>
		/// ValidateSpecialCharacters method for the <code>WaterMeterExportCreateScheduleApplet</code>
		/// Checks ReceiverCode, SenderCode values for existance of any special characters
		/// </summary>
		/// <param name="p_blnSplCharFound"></param>
		/// <returns></returns>
		private Result ValidateSpecialCharacters(out bool p_blnSplCharFound)
		{
			Result result = Result.Success;
			bool blnSplCharFound			= NullDefault.BoolDefault;
			bool blnSplCharFoundSenderCode	= NullDefault.BoolDefault;
			bool blnSplCharFoundReceiverCode = NullDefault.BoolDefault;
			IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
			if(objReadingExportSetup != null)
			{
				if(objReadingExportSetup.ReadingExportSetupKey >1)
				{
					// The setup's sender code is checked first, then the receiver code. Each shows
					// a validation message beside its edit box when it contains other characters.
					result = CheckSpecialCharacters(objReadingExportSetup.SenderCode, out blnSplCharFoundSenderCode);
					if(result.IsSuccess)
					{
						if(blnSplCharFoundSenderCode)
						{
							result = result + DisplayMessage("INVALIDSenderCode",NullDefault.StringDefault,NullDefault.StringDefault, NullDefault.StringDefault,m_SENDERCODEEditBox);
						}
					}
					if(result.IsSuccess)
					{
						result = result + CheckSpecialCharacters(objReadingExportSetup.ReceiverCode, out blnSplCharFoundReceiverCode);
						if(result.IsSuccess)
						{
							if(blnSplCharFoundReceiverCode)
							{
							    result = result + DisplayMessage("INVALIDReceiverCode", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, m_RECEIVERCODEEditBox);
							}
						}
					}
					if(result.IsSuccess)
					{
						// The found flag is true only when both checks succeeded and either code
						// failed; with a failed result it stays false.
						if(blnSplCharFoundSenderCode || blnSplCharFoundReceiverCode)
						{
							blnSplCharFound = true;
						}
					}
				}
				else
				{
					result = new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Error, "ReadingExportSetup Data NOT FOUND in ValidateSpecialCharacters().");
				}
			}
			else
			{
				result = new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Error, "ReadingExportSetup component is NULL in ValidateSpecialCharacters().");
			}
			p_blnSplCharFound = blnSplCharFound;
			return result;
		}
	}
}
