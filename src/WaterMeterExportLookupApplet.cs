/*
 * Runs a lookup page for meter reading export schedules and self-import schedules. On first load
 * it registers one export schedule collection per export type and one self-import schedule
 * collection. It also fills the schedule type and status drop-downs and hides or disables import
 * buttons according to the reading import setup. A search reads the criteria controls and picks
 * the export (Cycle) path or the self-import path. It queries the newest matching activity key per
 * schedule and stores those keys in state, then builds select and where operatives with date
 * criteria, loads the matching collection and swaps in that type's tab with its route child grid.
 * Grid selection, popups and child-applet callbacks share a grid-select flag in state that decides
 * whether the Import Exported Routes button is enabled; the activity key lists stored by
 * InitialLoad must exist before a search casts and clears them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.IO;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.MeterManagement.Water;

namespace Welririx.MeterManagement.Water {
	/// <summary>
	/// Visual applet behind the export/import schedule lookup page; all its state lives in the
	/// component list, page controls and named state values, not in instance fields.
	/// </summary>
	public class WaterMeterExportLookupApplet : VisualApplet {
		// constants containing components' names
		
		private const string m_READINGEXPORTSCHEDULES = "ReadingExportSchedules";
		/// <summary>
		/// Component list keys: SetDefaultValues registers a collection under each of these, and
		/// later code fetches them back with CompList.GetByID using the same key.
		/// </summary>
		private const string m_READINGEXPORTSCHEDULESCycle = "ReadingExportSchedulesCycle";
		private const string m_READINGEXPORTSCHEDULESServiceRequest = "ReadingExportSchedulesServiceRequest";
		private const string m_READINGEXPORTSCHEDULESWorkOrder = "ReadingExportSchedulesWorkOrder";
		/// <summary>
		/// One moniker creates all three export schedule collections; they are told apart only by
		/// the component list key they are stored under.
		/// </summary>
		private const string m_READINGEXPORTSCHEDULECOLLECTIONMoniker = "Welririx.MeterManagement.Water.ReadingExportScheduleCollection";
		private const string m_READINGEXPORTSETUPMoniker = "Welririx.MeterManagement.Water.ReadingExportSetup";
        /// <summary>
        /// Child applet opened by OnClickPopupRoutes with the current cycle text; its result comes
        /// back through OnClosePopupRoutes.
        /// </summary>
        private const string m_CYCLEMETEREXPORTROUTEPOPUPAPPLETMoniker = "Welririx.MeterManagement.Water.WaterMeterBillingRouteIdPopupApplet";
		private const string m_WATERMETERIMPORTCREATESCHEDULEAPPLETMoniker = "Welririx.MeterManagement.Water.WaterMeterImportCreateScheduleApplet";
		private const string m_WATERMETERIMPORTINFOVIEWERAPPLETMoniker = "Welririx.MeterManagement.Water.WaterMeterImportInfoviewerApplet";
		private const string m_WATERMETEREXPORTINFOVIEWERAPPLETMoniker = "Welririx.MeterManagement.Water.WaterMeterExportInfoviewerApplet";

		// constants containing pages' names
		private const string m_LOOKUPREADINGEXPORTCYCLEEXPORTPage = "WaterMeterExportLookup.aspx";
		private const string m_LOOKUPREADINGEXPORTTYPETABPANEPage = "WaterMeterExportLookupExportTypeTabPane.ascx";
		private const string m_LOOKUPREADINGEXPORTCYCLEEXPORTTYPETABPage = "WaterMeterExportLookupCycleExportTypeTab.ascx";
		private const string m_LOOKUPREADINGEXPORTSERVICEREQUESTEXPORTTYPETABPage = "WaterMeterExportLookupServiceRequestExportTypeTab.ascx";
		private const string m_LOOKUPREADINGEXPORTWORKORDEREXPORTTYPETABPage = "WaterMeterExportLookupWorkOrderExportTypeTab.ascx";

		// controls on the page
		private const string m_EXPORTTEMPLATEDropDownBox = "ddbExportTemplate";
		/// <summary>
		/// This id contains none of the substrings eb, ddb, rdo or chk that
		/// OnClickReadingExportScheduleClear matches, so clearing the criteria leaves the chosen
		/// schedule type in place.
		/// </summary>
		private const string m_SCHEDULETYPEDropDownBox = "ddScheduleType";
		private const string m_STATUSDropDownBox = "ddbStatus";
		private const string m_READINGCYCLEEditBox = "ebCycle";
		private const string m_ROUTEIDEditBox = "ebRouteID";
		/// <summary>
		/// Edit box for the single-day criterion, enabled by OnSelectScheduleDateEqual and read
		/// when the equals radio button is on.
		/// </summary>
		private const string m_SCHEDULEDATEEQUALSEditBox = "ebScheduleDateEquals";
		/// <summary>
		/// Holds a whole number of days that BuildSelectAndWhereDBOperatives adds to the server's
		/// current date when the days-ahead radio button is on.
		/// </summary>
		private const string m_SCHEDULEDATEDAYSAHEADEditBox = "ebScheduleDateDaysAhead";
		/// <summary>
		/// ClearEditBox recognises the From and To boxes by the upper-cased substrings
		/// SCHEDULEDATEFROM and SCHEDULEDATETO and blanks their Text attribute through a page
		/// command, instead of setting a control value.
		/// </summary>
		private const string m_SCHEDULEDATEFROMSearchRangeEditBox = "ebScheduleDateFrom";
		private const string m_SCHEDULEDATETOSearchRangeEditBox = "ebScheduleDateTo";
		private const string m_READINGEXPORTSEARCHRESULTGrid = "gdReadingExportSearchResult";
		/// <summary>
		/// Search range control whose Items[0] and Items[1] are read as text boxes for the From and
		/// To dates.
		/// </summary>
		private const string m_SCHEDULEDATESearchRange = "srScheduleDate";
		private const string m_RERUNCheckBox = "chkRerun";
		/// <summary>
		/// On the export path this checkbox keeps routes whose HaveBeenOverWrittenFlag is N; on the
		/// self-import path it keeps routes whose IsExcludeFromImport is N.
		/// </summary>
		private const string m_EXCLUDEOVERWRITTENROUTESCheckBox = "chkExOverwrittenRoutes";
		/// <summary>
		/// Only the export path reads this checkbox; when ticked it limits results to schedules
		/// with DisableAutoScheduling set to Y.
		/// </summary>
		private const string m_DISABLEAUTO = "chkDisableAuto";
		/// <summary>
		/// OnClickReadingExportScheduleClear turns this radio button on and every other rdo control
		/// off, so single-day matching is the date mode after a clear.
		/// </summary>
		private const string m_SCHEDULEDATEEQUALRadioButton = "rdoEquals";
		private const string m_EXPORTTYPETabPane = "tpReadingExportType";
		private const string m_CYCLEEXPORTTYPETabPage = "tpgCycle";
		private const string m_SERVICEREQUESTEXPORTTYPETabPage = "tpgServiceRequest";
		private const string m_WORKORDEREXPORTTYPETabPage = "tpgWorkOrder";
		/// <summary>
		/// Container whose content DisplayExportTypeTabPages replaces with the cycle tab or the
		/// self-import tab after each successful search.
		/// </summary>
		private const string m_EXPORTTYPEUserControlContainer = "uccExportType";
		/// <summary>
		/// Grid on the cycle tab. Its GridState supplies the selected export schedule key and data
		/// source used by GetImportScheduleForSelectedExportSchedule and the popup close handlers.
		/// </summary>
		private const string m_READINGEXPORTCYCLEEXPORTTYPESEARCHRESULTGrid = "gdReadingExportCycleExportTypeSearchResult";
		private const string m_READINGEXPORTSERVICEREQUESTEXPORTTYPESEARCHRESULTGrid = "gdReadingExportServiceRequestExportTypeSearchResult";
		private const string m_READINGEXPORTWORKORDEREXPORTTYPESEARCHRESULTGrid = "gdReadingExportWorkOrderExportTypeSearchResult";
		private const string m_ITEMTYPE = "//ENUM[@id='Template']/VALUE"; 
        /// <summary>
        /// Product family passed as the first argument to every IDOperativeByCommonID built here.
        /// </summary>
        private const string m_sPRODUCTFAMILY = "MeterManagement.Water";

        // Self Import constants
        private const string m_LOOKUPREADINGEXPORTSELFIMPORTTYPETABPage = "WaterMeterExportLookupSelfImportTypeTab.ascx";
        /// <summary>
        /// Hidden at load when the reading import setup reports IsRejectNonExportedRoute.
        /// </summary>
        private const string m_SELFIMPORTButton = "btnSelfImport";
        /// <summary>
        /// Disabled at load, at the start of every search and when the import popups close; only
        /// SwitchOnOffImportExportedRouteAndSelfImportButtons enables it, when an export file is
        /// found.
        /// </summary>
        private const string m_IMPORTEXPORTEDROUTESButton = "btnImportExportedRoutes";
        /// <summary>
        /// Navigation bar scanned by DisableAndHideImportScheduleButtons for the two import buttons
        /// above.
        /// </summary>
        private const string m_READINGEXPORTSCHEDULENavigationBar = "nbReadingExportSchedule";
        private const string m_SELFIMPORTSCHEDULEGrid = "gdReadingImportSelfImportTypeSearchResults";
        private const string m_READINGIMPORTSCHEDULESSelfImport = "ReadingImportSchedulesSelfImport";
        private const string m_READINGIMPORTSETUPMoniker = "Welririx.MeterManagement.Water.ReadingImportSetup";
        private const string m_READINGIMPORTSETUPSMoniker = "Welririx.MeterManagement.Water.ReadingImportSetupCollection";
        private const string m_READINGIMPORTSCHEDULECOLLECTIONMoniker = "Welririx.MeterManagement.Water.ReadingImportScheduleCollection";
        /// <summary>
        /// State key for a Y/N flag. A search sets it to Y and opening an infoviewer sets it to N;
        /// OnSelectCycleExportCreateCycleImportSchedule reads it to decide whether a grid selection
        /// may enable the import button.
        /// </summary>
        private const string m_SVGRIDSELECTRULEFIRED = "GridSelectRuleFired";
        /// <summary>
        /// State keys holding ArrayLists of the newest activity keys per schedule, written by the
        /// LoadLatestActivity methods and read back by the search to build IN filters.
        /// </summary>
        private const string m_arLatestExportActivity = "LatestExportActivityKeys";
        private const string m_arLatestImportActivity = "LatestImportActivityKeys";

        /// <summary>
        /// Result codes attached to the error Results this applet raises; NOTFOUNDControl,
        /// NULLComponent and FAILEDLoad are used below.
        /// </summary>
        public struct ResultCodesApplet {
            public const long NOTFOUNDControl = 0L;
            public const long NULLComponent = 1L;
            public const long FAILEDLoad = 2L;
            public const long FAILEDOperation = 3L;
        }

        /// <summary>
        /// Page the view is set to; combines the applet's page path with the lookup page file name.
        /// </summary>
        protected override string PageUrl {
			get {
				return this.PagePath + "/" + m_LOOKUPREADINGEXPORTCYCLEEXPORTPage; 
			}
		}

		/// <summary>
		/// Runs base defaults first and creates the schedule collections only if that succeeded.
		/// Each collection is added only when NewComponent returns the expected interface, so a
		/// failed creation leaves its key absent and later GetByID lookups yield null, which the
		/// search treats as nothing to load.
		/// </summary>
		protected override Result SetDefaultValues() {
			Result res = Result.Success;
			res += base.SetDefaultValues();
			if (res.IsSuccess) {
				IReadingExportScheduleCollection objReadingExportSchedulesCycle = this.NewComponent(m_READINGEXPORTSCHEDULECOLLECTIONMoniker, this.CurrentUser) as IReadingExportScheduleCollection;
				if (objReadingExportSchedulesCycle != null) {
					this.CompList.Add(objReadingExportSchedulesCycle, m_READINGEXPORTSCHEDULESCycle);
				}
				IReadingExportScheduleCollection objReadingExportSchedulesServiceRequest = this.NewComponent(m_READINGEXPORTSCHEDULECOLLECTIONMoniker, this.CurrentUser) as IReadingExportScheduleCollection;
				if (objReadingExportSchedulesServiceRequest != null) {
					this.CompList.Add(objReadingExportSchedulesServiceRequest, m_READINGEXPORTSCHEDULESServiceRequest);
				}
				IReadingExportScheduleCollection objReadingExportSchedulesWorkOrder = this.NewComponent(m_READINGEXPORTSCHEDULECOLLECTIONMoniker, this.CurrentUser) as IReadingExportScheduleCollection;
				if (objReadingExportSchedulesWorkOrder != null) {
					this.CompList.Add(objReadingExportSchedulesWorkOrder, m_READINGEXPORTSCHEDULESWorkOrder);
				}
                // create component to capture self import                  
                IReadingImportScheduleCollection objReadingImportSchedulesSelfImport = this.NewComponent(m_READINGIMPORTSCHEDULECOLLECTIONMoniker, this.CurrentUser) as IReadingImportScheduleCollection;
                if (objReadingImportSchedulesSelfImport != null) {
                    this.CompList.Add(objReadingImportSchedulesSelfImport, m_READINGIMPORTSCHEDULESSelfImport);
                }
			}
			return res;
		}

        /// <summary>
        /// Removes the three state values this applet writes before letting the base class clean up
        /// its own state.
        /// </summary>
        protected override void CleanUpStateSettings() {
            ClearStateValue(m_SVGRIDSELECTRULEFIRED);
            ClearStateValue(m_arLatestExportActivity);
            ClearStateValue(m_arLatestImportActivity);
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// The view page is set only when the current user has the export lookup list function;
        /// without it the method still returns Success but no page is shown.
        /// </summary>
        public override Result InitView() {
			Result res = Result.Success;
			if ( CurrentUser.HasAccess((int) WaterMeterManagementApplicationFunctions.WATERMETERMANAGEMENTEXPORTLOOKUPLIST)) {
				res += SetViewPage(this.PageUrl);
			}
			return res;
		}

		/// <summary>
		/// Each setup step runs only when every earlier step succeeded. The activity key lists and
		/// the focus command are still added once base loading succeeds, even if a later step
		/// failed.
		/// </summary>
		protected override Result InitialLoad() {
			Result res = base.InitialLoad();
			if (res.IsSuccess) {
				res += this.SetViewTabTitle("Lookup Meter Reading Import/Export Schedules");

                if (res.IsSuccess) {
                    // Fills only the schedule type and status drop-downs; FillDropDownBoxes
                    // ignores any other id it is given.
                    res += FillDropDownBoxes(m_SCHEDULETYPEDropDownBox, m_STATUSDropDownBox);
                }

                if (res.IsSuccess) {
                    // Hides or disables the import buttons before the user can click them, based
                    // on the import setup loaded from the database.
                    res += DisableAndHideImportScheduleButtons();
                }

                // Empty lists are stored now because the search reads these state values and casts
                // them to ArrayList before calling Clear on them.
                ArrayList arLatestExportActivity = new ArrayList();
                ArrayList arLatestImportActivity = new ArrayList();
                this.SaveStateValue(m_arLatestExportActivity, arLatestExportActivity);
                this.SaveStateValue(m_arLatestImportActivity, arLatestImportActivity);
				// after loading the page set the focus on the first search criterion
				this.Page.AddCommand(new CmdSetFocus(m_SCHEDULETYPEDropDownBox));
			}
			return res;
		}

		/// <summary>
		/// Launches a grid popup applet that displays all the routes in the selected cycle
		/// and allows user to select single route 
		/// </summary>

		public Result OnClickPopupRoutes() {
			Result objResult = Result.Success;
			// The current contents of the cycle box are passed to the popup as its argument.
			string sCycle = Welririx.Core.Converter.CastToString( GetControlValueContaining(m_READINGCYCLEEditBox) );
			// OnClosePopupRoutes is registered as the callback, so the chosen route id is written
			// back into the control that raised this event.
			objResult += CallChildApplet(m_CYCLEMETEREXPORTROUTEPOPUPAPPLETMoniker, new EventDelegate(OnClosePopupRoutes), sCycle);
			return objResult;
		}

		/// <summary>
		/// clear all of the fields and set it to default values
		/// </summary>
		/// 
		public Result OnClickReadingExportScheduleClear() {
			// Clears every criterion control found in the posted control values by its name, then
			// runs the default clear rule.
			Result objResult = Result.Success;
			// Matching names are gathered into a separate list first, so no control value is set
			// while the ControlValues enumerator is still open.
			IDictionaryEnumerator objEnumerator = this.VContext.ControlValues.GetEnumerator();
			ArrayList arControlNames = new ArrayList();
			string sControlname = NullDefault.StringDefault;
			while(objEnumerator.MoveNext()) {
				sControlname = Welririx.Core.Converter.CastToString(objEnumerator.Key) ;
				// Matching is by substring anywhere in the key, not by prefix, so for example
				// ebCycle, ddbStatus, chkRerun and rdoEquals are all picked up while
				// ddScheduleType and the grids are not.
				if (sControlname.IndexOf("eb")!= -1 ||sControlname.IndexOf("ddb")!= -1 || sControlname.IndexOf("rdo")!= -1 || sControlname.IndexOf("chk")!= -1 ) {
					arControlNames.Add(sControlname);
				}
			}
			foreach (Object objControlName in arControlNames) {
				sControlname = Welririx.Core.Converter.CastToString(objControlName);
				// The branch order decides the reset value when a name contains more than one
				// marker: eb is tested first and gets the string default, then ddb, then chk with
				// the boolean default, then rdo.
				if(sControlname.IndexOf("eb") != -1 ) {
					objResult += SetControlValueContaining (Welririx.Core.Converter.CastToString(objControlName), NullDefault.StringDefault);
				}
                else if (sControlname.IndexOf("ddb") != -1) {
					objResult += SetControlValueContaining (Welririx.Core.Converter.CastToString(objControlName), NullDefault.StringDefault);
				}
				else if (sControlname.IndexOf("chk") != -1) {
					objResult += SetControlValueContaining (Welririx.Core.Converter.CastToString(objControlName), NullDefault.BoolDefault);
				}
				else if (sControlname.IndexOf("rdo") != -1 ) {
					// Only the equals radio button is set to the opposite of the boolean default,
					// so after a clear exactly that date mode is selected and the others are off.
					if(sControlname.Equals(m_SCHEDULEDATEEQUALRadioButton)) {
						objResult += SetControlValueContaining (Welririx.Core.Converter.CastToString(objControlName), !NullDefault.BoolDefault);
					}
					else {
						objResult += SetControlValueContaining (Welririx.Core.Converter.CastToString(objControlName), NullDefault.BoolDefault);
					}
				}
			}
			// Runs after all values are reset, so the default clear rule sees the cleared
			// controls.
			objResult += DefaultClearRule();
			return objResult;
		}

		/// <summary>
		/// Reads the search criteria and loads either export schedules or self-import schedules,
		/// then shows the tab for that type. Status filtering is done in two steps: a direct query
		/// finds the newest activity key per schedule with a matching status, and those keys become
		/// an IN filter on the collection load.
		/// </summary>
		public Result OnClickReadingExportScheduleSearch() {

			Result objResult = Result.Success;

            // capture rule fired on grid select
            SaveStateValue(m_SVGRIDSELECTRULEFIRED, "Y");

			DBOperativeCollection objDBSelectExportOperatives = new DBOperativeCollection();
			DBOperativeCollection objDBWhereExportOperatives = new DBOperativeCollection();
			DBOperativeCollection objDBSelectImportUpdateOperatives = new DBOperativeCollection();
			DBOperativeCollection objDBWhereImportUpdateOperatives = new DBOperativeCollection();

            // The import button is disabled before new results load, so a selection from the
            // previous result set cannot leave it enabled.
            objResult += this.Page.AddCommand( new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, true));

            // Any value other than Cycle, including SelfImport and an empty selection, takes the
            // self-import path.
            string sExportScheduleType = Converter.CastToString(GetControlValueContaining(m_SCHEDULETYPEDropDownBox));
            ExportType eExportType = ExportType.SelfImport;
            if (sExportScheduleType == "Cycle") {
                eExportType = ExportType.Cycle;
            }
			string sReadingCycle = Converter.CastToString(GetControlValueContaining(m_READINGCYCLEEditBox));
			string sRouteID = Converter.CastToString(GetControlValueContaining(m_ROUTEIDEditBox));
			string sStatus = Converter.CastToString(GetControlValueContaining(m_STATUSDropDownBox));
			// Both checkbox values are read as text and converted, so an absent value gives
			// whatever StringToBoolean returns for it.
			bool bExcludeOverWrittenRoutes = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_EXCLUDEOVERWRITTENROUTESCheckBox)));
			bool bIsDisableAutoScheduling = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_DISABLEAUTO)));

            if (eExportType.Equals(ExportType.Cycle)) {
                StringBuilder sbExportStatusList = new StringBuilder();
                // Clears the list stored under this key; LoadLatestActivityOnExportSchedules then
                // replaces the state value with a new list, so the keys read back below are always
                // from this search.
                ArrayList arLatestExportActivity = (ArrayList)GetStateValue(m_arLatestExportActivity);
                arLatestExportActivity.Clear();
                // An empty status or All skips activity filtering entirely, so every schedule
                // matching the other criteria is returned.
                if (sStatus.Length > 0 && (!sStatus.Equals("All"))) {
                    // Enum.Parse throws on a name that is not in ReadingExportStatus; the status
                    // drop-down only offers Success, Failure and Partial besides All.
                    ReadingExportStatus eStatus = (ReadingExportStatus)Enum.Parse(typeof(ReadingExportStatus), sStatus);
                    // Each chosen status is widened into a parenthesised list of enum integers,
                    // for example Failure becomes (ExportFailure,Failure) written as their
                    // numbers. Cancelled leaves the list empty, which makes the activity query
                    // apply no status filter at all.
                    switch (eStatus) {
                        case ReadingExportStatus.Success:
                            sbExportStatusList.Append("(" + Converter.CastToString((int)ReadingExportStatus.ExportSuccessImportFailure) + ",");
                            sbExportStatusList.Append(Converter.CastToString((int)ReadingExportStatus.ExportSuccessImportPartial) + ",");
                            sbExportStatusList.Append(Converter.CastToString((int)ReadingExportStatus.Success) + ")");
                            break;
                        case ReadingExportStatus.Failure:
                            sbExportStatusList.Append("(" + Converter.CastToString((int)ReadingExportStatus.ExportFailure) + ",");
                            sbExportStatusList.Append(Converter.CastToString((int)ReadingExportStatus.Failure) + ")");
                            break;
                        case ReadingExportStatus.Partial:
                            sbExportStatusList.Append("(" + Converter.CastToString((int)ReadingExportStatus.ExportSuccessImportFailure) + ",");
                            sbExportStatusList.Append(Converter.CastToString((int)ReadingExportStatus.Cancelled) + ",");
                            sbExportStatusList.Append(Converter.CastToString((int)ReadingExportStatus.ExportSuccessImportSuccess) + ",");
                            sbExportStatusList.Append(Converter.CastToString((int)ReadingExportStatus.Partial) + ")");
                            break;
                        case ReadingExportStatus.Cancelled:
                            break;
                    }
                    // IR9235 Start
                    objResult += LoadLatestActivityOnExportSchedules(sbExportStatusList.ToString());
                    ArrayList arLatestExportActivityKeys = (ArrayList)GetStateValue(m_arLatestExportActivity);
                    // With keys found the schedules are limited to those whose activity key is in
                    // the list; with none found the key is compared with NullDefault.IntDefault,
                    // so the status choice still adds a where condition instead of being dropped.
                    if (arLatestExportActivityKeys.Count > 0) {
                        objDBWhereExportOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingExportSchedule.ReadingExportActivities.ReadingExportActivityKey", ComparisonOperator.IN, arLatestExportActivityKeys));
                    }
                    else {
                        objDBWhereExportOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingExportSchedule.ReadingExportActivities.ReadingExportActivityKey", ComparisonOperator.Equal, NullDefault.IntDefault));
                    }
                    
                }


				// Route id and cycle code are matched with the Like operator against the raw text
				// typed by the user.
				if (sRouteID.Length > NullDefault.IntDefault) {
                    objDBWhereExportOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingExportSchedule.ReadingExportRoutes.Route.RouteId", ComparisonOperator.Like, sRouteID));
				}
                if (sReadingCycle.Length > NullDefault.IntDefault) {
                    objDBWhereExportOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingExportSchedule.ReadingExportRoutes.Route.ReadingCycle.Code", ComparisonOperator.Like, sReadingCycle));
				}
				if (bExcludeOverWrittenRoutes) {
                    objDBWhereExportOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingExportSchedule.ReadingExportRoutes.HaveBeenOverWrittenFlag", ComparisonOperator.Equal, "N"));
				}
				if (bIsDisableAutoScheduling) {
                    objDBWhereExportOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingExportSchedule.DisableAutoScheduling", ComparisonOperator.Equal, "Y"));
				}

                // Adds the select operative for ReadingExportSchedule and any schedule-date
                // conditions to the same where collection built above.
                objResult += BuildSelectAndWhereDBOperatives(objDBSelectExportOperatives, objDBWhereExportOperatives, "ReadingExportSchedule");

				// The collection is cleared before loading, so results from an earlier search do
				// not remain in it; if it was never registered nothing is loaded.
				IReadingExportScheduleCollection objReadingExportSchedules = this.CompList.GetByID(m_READINGEXPORTSCHEDULESCycle) as IReadingExportScheduleCollection;
				if (objReadingExportSchedules != null) {
					objResult += objReadingExportSchedules.Clear();
					objResult += objReadingExportSchedules.GetExportSchedules(objDBSelectExportOperatives, objDBWhereExportOperatives);
				}
            }
            else {
                // import self schedules
                StringBuilder sbImportStatusList = new StringBuilder();
                // Self-import path: same two-step status filter, but against import activities and
                // the import schedule object.
                ArrayList arLatestImportActivity = (ArrayList)GetStateValue(m_arLatestImportActivity);
                arLatestImportActivity.Clear();
                if (sStatus.Length > 0 && (!sStatus.Equals("All"))) {
                    // The status drop-down is filled from ReadingExportStatus names, and here that
                    // text is parsed by name into ImportMeterStatus, so Success, Partial and
                    // Failure are matched by name rather than by number.
                    ImportMeterStatus eStatus = (ImportMeterStatus)Enum.Parse(typeof(ImportMeterStatus), sStatus);
                    // Partial widens to SuccessWithException and Partial; Success and Failure each
                    // map to a single value; any other parsed value leaves the list empty and the
                    // query unfiltered by status.
                    switch (eStatus) {
                        case ImportMeterStatus.Success:
                            sbImportStatusList.Append("(" + Converter.CastToString((int)ImportMeterStatus.Success) + ")");
                            break;
                        case ImportMeterStatus.Partial:
                            sbImportStatusList.Append("(" + Converter.CastToString((int)ImportMeterStatus.SuccessWithException) + ",");
                            sbImportStatusList.Append(Converter.CastToString((int)ImportMeterStatus.Partial) + ")");
                            break;
                        case ImportMeterStatus.Failure:
                            sbImportStatusList.Append("(" + Converter.CastToString((int)ImportMeterStatus.Failure) + ")");
                            break;
                    }
                    // IR9235 Start
                    objResult += LoadLatestActivityOnImportSchedules(sbImportStatusList.ToString());
                    ArrayList arLatestImportActivityKeys = (ArrayList)GetStateValue(m_arLatestImportActivity);
                    if (arLatestImportActivityKeys.Count > 0) {
                        objDBWhereImportUpdateOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingImportSchedule.ReadingImportActivities.ReadingImportActivityKey", ComparisonOperator.IN, arLatestImportActivityKeys));
                    }
                    else {
                        objDBWhereImportUpdateOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingImportSchedule.ReadingImportActivities.ReadingImportActivityKey", ComparisonOperator.Equal, NullDefault.IntDefault));
                    }
                }

                if (sRouteID.Length > NullDefault.IntDefault) {
                    objDBWhereImportUpdateOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingImportSchedule.ReadingImportRoutes.Route.RouteId", ComparisonOperator.Like, sRouteID));
                }
                if (sReadingCycle.Length > NullDefault.IntDefault) {
                    objDBWhereImportUpdateOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingImportSchedule.ReadingImportRoutes.Route.ReadingCycle.Code", ComparisonOperator.Like, sReadingCycle));
                }
                if (bExcludeOverWrittenRoutes) {
                    objDBWhereImportUpdateOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingImportSchedule.ReadingImportRoutes.IsExcludeFromImport", ComparisonOperator.Equal, "N"));
                }

                // Always restricts results to self-import schedules, whatever else was entered;
                // the compared value is the character Y.
                objDBWhereImportUpdateOperatives.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, "ReadingImportSchedule.IsSelfImport", ComparisonOperator.Equal, 'Y'));
                objResult += BuildSelectAndWhereDBOperatives(objDBSelectImportUpdateOperatives, objDBWhereImportUpdateOperatives, "ReadingImportSchedule");

                IReadingImportScheduleCollection objReadingImportSchedulesSelfImport = this.CompList.GetByID(m_READINGIMPORTSCHEDULESSelfImport) as IReadingImportScheduleCollection;
                if (objReadingImportSchedulesSelfImport != null) {
                    objResult += objReadingImportSchedulesSelfImport.Clear();
                    objResult += objReadingImportSchedulesSelfImport.LoadImportSchedules(objDBSelectImportUpdateOperatives, objDBWhereImportUpdateOperatives);
                }
            }


			// The tab for the chosen type is swapped in only when every step succeeded; otherwise
			// the page keeps its previous tab content.
			if (objResult.IsSuccess) {
                objResult += DisplayExportTypeTabPages( eExportType);
			}
			return objResult;
		}

		#region  Export type events
		/// <summary>
		/// Handels Click event of the tabs in the Export Type Tab
		/// </summary>
		///	objKeys[0] contains READINGEXPORTSCHEDULEKEY of Grid m_gdREADINGEXPORTSEARCHRESULT 

		public Result OnClickServiceRequestExportTypeTab(params object[] p_objKeys) {
			Result objResult = Result.Success;
			objResult += this.FillTab(this.VContext.SourceID, Welririx.Core.Converter.CastToString(p_objKeys[0]), this.PagePath + "/" + m_LOOKUPREADINGEXPORTSERVICEREQUESTEXPORTTYPETABPage);
			if (objResult.IsSuccess) {
				// Route columns are added only after FillTab succeeds, because the grid looked up
				// by BindChildGridForRoutes lives in the tab content just loaded.
				objResult += BindChildGridForRoutes(m_READINGEXPORTSERVICEREQUESTEXPORTTYPESEARCHRESULTGrid);
			}
			return objResult;
		}
		/// <summary>
		/// Handels Click event of the tabs in the Export Type Tab
		/// </summary>
		///	objkeys[0]  contains READINGEXPORTSCHEDULEKEY of Grid m_gdREADINGEXPORTSEARCHRESULT 

		public Result OnClickWorkOrderExportTypeTab(params object[] p_objKeys) {
			Result objResult = Result.Success;
			objResult += this.FillTab(this.VContext.SourceID, Welririx.Core.Converter.CastToString(p_objKeys[0]), this.PagePath + "/" + m_LOOKUPREADINGEXPORTWORKORDEREXPORTTYPETABPage);
			if(objResult.IsSuccess) {
				objResult += BindChildGridForRoutes(m_READINGEXPORTWORKORDEREXPORTTYPESEARCHRESULTGrid);
			}
			return objResult;
		}


		#endregion

		/// <summary>
		/// EventDelegator also a callback funtion that is called when popuprouteapplet is closed
		/// The method checks whether ActionStatus is Save/Apply or Cancel
		/// in save the Selected Route Id is attach with parent applet
		/// in cancel no action is taken 
		/// </summary>

		public Result OnClosePopupRoutes(params object[] p_objRoutes) {
			
			Result objResult = Result.Success;
			if (p_objRoutes.Length > NullDefault.IntDefault && p_objRoutes[0] is GridState) {
				GridState objRoutes = p_objRoutes[0] as GridState;
				if (objRoutes != null) {
					GridState.GridRow rowSelected = objRoutes.SelectedRows[0];
					string sRouteID = Welririx.Core.Converter.CastToString(rowSelected.Cells["Route.RouteId"].Value);
					objResult += SetControlValue(this.VContext.SourceID, sRouteID);
				}

			}
			return objResult;
		}

        /// <summary>
        /// Enables editbox control(s) 
        /// </summary>

		public Result OnSelectDaysAhead() {
			// Switches the date criteria to days-ahead mode: enables and resets the days box, then
			// disables and blanks the equals, From and To boxes so stale values cannot be
			// submitted.
			Result objResult = Result.Success;
			objResult += Page.AddCommand( new CmdSetControlAttribute( m_SCHEDULEDATEDAYSAHEADEditBox, "enabled", true));
			if (objResult.IsSuccess) {
				// The days box is reset to NullDefault.IntDefault only if the enable command was
				// added successfully.
				objResult += SetControlValueContaining (m_SCHEDULEDATEDAYSAHEADEditBox, NullDefault.IntDefault);	
			}
			if(objResult.IsSuccess) {
				string[] arrControlIDsToBeDisabled = {m_SCHEDULEDATEEQUALSEditBox, m_SCHEDULEDATEFROMSearchRangeEditBox, m_SCHEDULEDATETOSearchRangeEditBox};
				objResult += EnableEditBox(arrControlIDsToBeDisabled, false);
				objResult += ClearEditBox(arrControlIDsToBeDisabled);
			}
			return objResult;
		}
	
        /// <summary>
        /// Enables FROM and TO search date controls
        /// </summary>
       
		public Result OnSelectScheduleDateBetween() {
			// Switches to between mode: enables From and To, and disables and blanks the equals
			// and days-ahead boxes. Unlike the other two handlers, the disabling runs whatever the
			// enable step returned.
			Result objResult = Result.Success;
			string[] arrControlIDsToBeEnabled = { m_SCHEDULEDATEFROMSearchRangeEditBox, m_SCHEDULEDATETOSearchRangeEditBox};
			objResult += EnableEditBox(arrControlIDsToBeEnabled, true);
			
			string[] arrControlIDsToBeDisabled = { m_SCHEDULEDATEEQUALSEditBox, m_SCHEDULEDATEDAYSAHEADEditBox };
			objResult += EnableEditBox(arrControlIDsToBeDisabled, false);
			objResult += ClearEditBox(arrControlIDsToBeDisabled);
			return objResult;
		}

        /// <summary>
        /// Enables date search control
        /// </summary>

		public Result OnSelectScheduleDateEqual() {
			// Switches to single-day mode: enables the equals box, then disables and blanks the
			// days-ahead, From and To boxes when the enable command succeeded.
			Result objResult = Result.Success;
			objResult += Page.AddCommand( new CmdSetControlAttribute( m_SCHEDULEDATEEQUALSEditBox, "enabled", true));
			if (objResult.IsSuccess) {
				string[] arrControlIDsToBeDisabled = { m_SCHEDULEDATEDAYSAHEADEditBox, m_SCHEDULEDATEFROMSearchRangeEditBox, m_SCHEDULEDATETOSearchRangeEditBox };
				objResult += EnableEditBox(arrControlIDsToBeDisabled, false);
				objResult += ClearEditBox(arrControlIDsToBeDisabled);
			}
			return objResult;
		}

		/// <summary>
		/// Opens the create-schedule applet with two literal arguments of 1 and
		/// CycleImportType.SelfScheduled; no close callback is given, so nothing on this page
		/// reacts when it closes.
		/// </summary>
		public Result OnClickCreateSelfImport () {
			Result objResult = Result.Success;

			objResult += CallChildApplet(m_WATERMETERIMPORTCREATESCHEDULEAPPLETMoniker, null, 1
																							, 1
																							, CycleImportType.SelfScheduled
																						);
			return objResult;
		}

        /// <summary>
        /// Opens the export infoviewer for the given schedule key without a close callback.
        /// </summary>
        public Result OnClickOpenWaterMeterExportInfoviewer(object p_objReadingExportScheduleKey) {
            Result objResult = Result.Success;
            
            // Setting the flag to N makes the next grid-select handler skip its checks, disable
            // the import button and reset the flag to Y, so a click that opens the infoviewer does
            // not also enable importing.
            SaveStateValue(m_SVGRIDSELECTRULEFIRED, "N");
		
			objResult += CallChildApplet(m_WATERMETEREXPORTINFOVIEWERAPPLETMoniker, null, p_objReadingExportScheduleKey );			
			return objResult;
		}

		/// <summary>
		/// Opens the import infoviewer only when a key was passed, the selected cycle grid row has
		/// a linked import schedule, and the passed key converts to an integer greater than 1.
		/// </summary>
		public Result OnClickOpenWaterMeterImportInfoviewer(object p_objReadingImportScheduleKey) {
			Result objResult = Result.Success;

            SaveStateValue(m_SVGRIDSELECTRULEFIRED, "N");

			if (p_objReadingImportScheduleKey != null) {
			    IReadingImportSchedule objReadingImportSchedule;
			    // The import schedule is looked up from the grid's current selection, not from the
			    // key passed in; the key is only checked for its value.
			    objResult += GetImportScheduleForSelectedExportSchedule(out objReadingImportSchedule);
			    if ( objResult.IsSuccess && objReadingImportSchedule != null && Converter.CastToInt(p_objReadingImportScheduleKey) > 1 ) {
                    objResult += CallChildApplet(m_WATERMETERIMPORTINFOVIEWERAPPLETMoniker, new EventDelegate(OnCloseImportInfoviewer), p_objReadingImportScheduleKey);
			    }
			}		
			return objResult;
		}


        /// <summary>
        /// Opens the create-schedule applet for the import schedule linked to the selected export
        /// row. It passes that row's export schedule key, the import schedule key and
        /// CycleImportType.CycleImport, with OnCloseImportSchedulePopup as callback; with no
        /// selection or no linked schedule nothing opens.
        /// </summary>
        public Result OnClickPopupCreateImportSchedule() {
            Result objResult = Result.Success;

			IReadingImportSchedule objReadingImportSchedule;
			objResult += GetImportScheduleForSelectedExportSchedule(out objReadingImportSchedule);
			if ( objReadingImportSchedule != null ) {
				objResult += CallChildApplet(m_WATERMETERIMPORTCREATESCHEDULEAPPLETMoniker, 
														new EventDelegate(OnCloseImportSchedulePopup),
														objReadingImportSchedule.ReadingExportSchedule.ReadingExportScheduleKey, 
														objReadingImportSchedule.ReadingImportScheduleKey,
														CycleImportType.CycleImport);
			}
			return objResult;
		}


        /// <summary>
        /// Runs whenever the popup returns at least one argument, whatever it is: it clears the
        /// cycle grid selection and disables the import button so the user must select again. A
        /// missing grid state is reported as an error.
        /// </summary>
        public Result OnCloseImportSchedulePopup(params object[] p_objActionStatus) {
			Result objResult = Result.Success;
			if ( p_objActionStatus != null && p_objActionStatus.Length > NullDefault.IntDefault) {
				GridState objGridState = GetControlValueContaining(m_READINGEXPORTCYCLEEXPORTTYPESEARCHRESULTGrid) as GridState;
				if (objGridState != null) {
					objResult += objGridState.ClearSelections();
					if (objResult.IsSuccess) {
						objResult += Page.AddCommand( new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, true));
					}
				}
				else {
                    objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find GridState in OnCloseImportFilePopup()");
				}
			}
			return objResult;
		}

        /// <summary>
        /// Same reset as OnCloseImportSchedulePopup, applied when the import infoviewer closes with
        /// any returned argument.
        /// </summary>
        public Result OnCloseImportInfoviewer(params object[] p_objActionStatus) {
            Result objResult = Result.Success;

            if (p_objActionStatus != null && p_objActionStatus.Length > NullDefault.IntDefault) {
                GridState objGridState = GetControlValueContaining(m_READINGEXPORTCYCLEEXPORTTYPESEARCHRESULTGrid) as GridState;
                if (objGridState != null) {
                    objResult += objGridState.ClearSelections();
                    if (objResult.IsSuccess) {
                        objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, true));
                    }
                }
                else {
                    objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find GridState in OnCloseImportFilePopup()");
                }
            }
            return objResult;
        }

        /// <summary>
        /// Decides on grid selection whether Import Exported Routes is enabled. With the flag Y it
        /// finds the linked import schedule and checks for an export file. If the import key is
        /// above 1, the button follows the file check only when the schedule start is earlier than
        /// the latest import activity start and the export run number is higher than the import run
        /// number; for example run 3 against import run 2 qualifies, while 2 against 2 disables it.
        /// With no import key above 1 it follows the file check alone. A null flag does nothing.
        /// </summary>
        public Result OnSelectCycleExportCreateCycleImportSchedule() {
            Result objResult = Result.Success;

            object objGridSelectRuleFired = GetStateValue(m_SVGRIDSELECTRULEFIRED);
            if (objGridSelectRuleFired != null) {
                if (Converter.CastToString(objGridSelectRuleFired).Equals("Y")) {
                    IReadingImportSchedule objReadingImportSchedule;
                    objResult += GetImportScheduleForSelectedExportSchedule(out objReadingImportSchedule);
                    if (objResult.IsSuccess && (objReadingImportSchedule != null)) {
                        bool bIsExportFileFound;
                        // The file check runs before the key and run tests because both enabling
                        // branches below need its result.
                        objResult += CheckForExportFile(objReadingImportSchedule.ReadingExportSchedule, out bIsExportFileFound);
                        if (objReadingImportSchedule.ReadingImportScheduleKey > 1) {
                            if ((objReadingImportSchedule.Schedule.TimeSchedule.StartingDate < objReadingImportSchedule.LatestReadingImportActivity.StartDateTime) &&
                                (objReadingImportSchedule.ReadingExportSchedule.RunNumber > objReadingImportSchedule.ImportRunNumber)
                                ) {
                                if (objResult.IsSuccess) {
                                    objResult += SwitchOnOffImportExportedRouteAndSelfImportButtons(bIsExportFileFound);
                                }
                            }
                            else {
                                // The import schedule exists but its run numbers or dates show no
                                // newer export to import, so the button stays disabled.
                                objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, true));
                            }
                        }
                        else {
                            objResult += SwitchOnOffImportExportedRouteAndSelfImportButtons(bIsExportFileFound);
                        }
                    }
                }
                else {
                    //need to set value to N incase of No Schedule found or No Matching with selected export schedule type
                    this.SaveStateValue(m_SVGRIDSELECTRULEFIRED, "Y");

                    // A flag of N means an infoviewer was opened by this click, so the button is
                    // disabled and the flag has just been reset to Y for the next selection.
                    objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, true));
                }
            }
            return objResult;
        }
        #region Private methods
        // IR9235 Start Most recent export activity per schedule issue
        /// <summary>
        /// The LatestExportActivity property of ReadingExportSchedule does not give most recent Activity.
        /// This is due to caching of As2 collections/components and its related child components
        /// Hence to avoid caching the latest Export Activity of a schedule is queried from the DB
        /// </summary>
        private Result LoadLatestActivityOnExportSchedules(string p_sCommaSeparatedWhereStatus) {
            Result objResult = Result.Success;
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append(" Select   ");
            sbQuery.Append("    Max(READINGEXPORTACTIVITYKEY) AS READINGEXPORTACTIVITYKEY, READINGEXPORTSCHEDULEKEY, Max(Status), Max(RerunFlag) ");
            sbQuery.Append(" From ");
            sbQuery.Append("    Metermanagement_Water.ReadingExportActivity ");
            // Activity keys of 1 or below are never considered.
            sbQuery.Append(" Where   READINGEXPORTACTIVITYKEY > 1 ");

            // An empty status list, as produced for Cancelled, returns the newest activity of
            // every schedule.
            if (p_sCommaSeparatedWhereStatus.Length > 0) {
                sbQuery.Append(" AND   Status in " + p_sCommaSeparatedWhereStatus);
            }

            sbQuery.Append(" Group by READINGEXPORTSCHEDULEKEY ");

            string sQuery = sbQuery.ToString();

            DataTable dtReadingExportActivity = new DataTable();
            ArrayList arReadingExportActivityKeys = new ArrayList();
            if (objResult.IsSuccess) {
                // On a failed query the returned table is empty, so an empty key list is saved and
                // the search falls back to the NullDefault.IntDefault comparison.
                objResult += ExecuteExportActivityQuery(sQuery, out dtReadingExportActivity);
                foreach (DataRow dr in dtReadingExportActivity.Rows) {
                    arReadingExportActivityKeys.Add(dr["READINGEXPORTACTIVITYKEY"]);
                }
            }

            // Saved even when empty, replacing the list object under this key, so the caller must
            // read the state again rather than keep the list it cleared.
            this.SaveStateValue(m_arLatestExportActivity, arReadingExportActivityKeys);
            return objResult;
        }

        /// <summary>
        /// Runs the text query with no parameters against the current user's provider and copies
        /// the first result table out. A failed execution or any thrown exception becomes an error
        /// Result, and the out table is then left as the empty table created first.
        /// </summary>
        private Result ExecuteExportActivityQuery(string p_sQuery, out DataTable p_DataTable) {
            Result objResult = Result.Success;
            p_DataTable = new DataTable();
            try {
                DBParameterCollection objDBParameterCollection = null;
                DataSet objDataSet = null;

                objResult += DataServices.ExecSQL(CurrentUser.GetProvider(), p_sQuery, objDBParameterCollection, ref objDataSet);
                if (objResult.IsSuccess) {
                    // Copy gives the caller a table independent of the DataSet returned by
                    // ExecSQL.
                    p_DataTable = objDataSet.Tables[0].Copy();
                }
                else {
                    objResult += new Result(this, 4525999L, ResultSeverity.Error, "Error occurred while excecuting the Query");
                }
            }
            catch (Exception ex) {
                objResult += new Result(this, 4525999L, ResultSeverity.Error, "Error occurred while getting Current Reading records", ex);
            }
            return objResult;
        }
        /// <summary>
        /// The LatestImportActivity property of ReadingImportSchedule does not give most recent Activity.
        /// This is due to caching of As2 collections/components and its related child components
        /// Hence to avoid caching the latest Import Activity of a schedule is queried from the DB
        /// </summary>
        private Result LoadLatestActivityOnImportSchedules(string p_sCommaSeparatedWhereStatus) {
            Result objResult = Result.Success;
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append(" Select   ");
            sbQuery.Append("    Max(READINGIMPORTACTIVITYKEY) AS READINGIMPORTACTIVITYKEY, READINGIMPORTSCHEDULEKEY, Max(Status), Max(RerunFlag) ");
            sbQuery.Append(" From ");
            sbQuery.Append("    Metermanagement_Water.ReadingIMportActivity ");
            sbQuery.Append(" Where   READINGIMPORTACTIVITYKEY > 1 ");

            if (p_sCommaSeparatedWhereStatus.Length > 0) {
                sbQuery.Append(" AND   Status in " + p_sCommaSeparatedWhereStatus);
            }

            sbQuery.Append(" Group by READINGIMPORTSCHEDULEKEY ");

            string sQuery = sbQuery.ToString();

            DataTable dtReadingImportActivity = new DataTable();
            ArrayList arReadingImportActivityKeys = new ArrayList();
            if (objResult.IsSuccess) {
                // On failure the table is empty and an empty list is saved, so the self-import
                // search then uses the NullDefault.IntDefault comparison.
                objResult += ExecuteImportActivityQuery(sQuery, out dtReadingImportActivity);
                foreach (DataRow dr in dtReadingImportActivity.Rows) {
                    arReadingImportActivityKeys.Add(dr["READINGIMPORTACTIVITYKEY"]);
                }
            }
            this.SaveStateValue(m_arLatestImportActivity, arReadingImportActivityKeys);
            return objResult;
        }

        /// <summary>
        /// Same behaviour as ExecuteExportActivityQuery: parameterless execution, first table
        /// copied out, errors and exceptions turned into error Results with an empty out table.
        /// </summary>
        private Result ExecuteImportActivityQuery(string p_sQuery, out DataTable p_DataTable) {
            Result objResult = Result.Success;
            p_DataTable = new DataTable();
            try {
                DBParameterCollection objDBParameterCollection = null;
                DataSet objDataSet = null;

                objResult += DataServices.ExecSQL(CurrentUser.GetProvider(), p_sQuery, objDBParameterCollection, ref objDataSet);
                if (objResult.IsSuccess) {
                    p_DataTable = objDataSet.Tables[0].Copy();
                }
                else {
                    objResult += new Result(this, 4525999L, ResultSeverity.Error, "Error occurred while excecuting the Query");
                }
            }
            catch (Exception ex) {
                objResult += new Result(this, 4525999L, ResultSeverity.Error, "Error occurred while getting Current Reading records", ex);
            }
            return objResult;
        }
        // IR9235 End Most recent export activity per schedule issue

        /// <summary>
        /// Method to fill in the childgrids for Routes
        /// </summary>
		/// 
		private Result BindChildGridForRoutes(string p_sReadingExportSearchResultGrid) {
			Result objResult = Result.Success;
			Grid objGridReadingExportSearchResult = this.FindControl(p_sReadingExportSearchResultGrid) as Grid;
			GridSubColumnBind objgscbReadingExportRoutes;

			if (objGridReadingExportSearchResult != null) {
				objgscbReadingExportRoutes = new GridSubColumnBind();
				objGridReadingExportSearchResult.Columns.Add(objgscbReadingExportRoutes);
				objgscbReadingExportRoutes.Bind = "ReadingExportRoutes";
				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcReadingExportRouteKey", "ReadingExportRoute Key", "ReadingExportRoute.ReadingExportRouteKey", "ReadingExportRoute Key",
					NullDefault.IntDefault, EditBox.TextFormats.Numeric, DataType.Integer, true);
				
				// Set after the key column exists, so the sub-grid's primary column refers to the
				// hidden route key defined just above.
				objgscbReadingExportRoutes.PrimaryColumn = "gcReadingExportRouteKey";

				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcReadingCycle", "Cycle", "ReadingExportRoute.Route.ReadingCycle.Code", "The cycle to which routes are assigned.", 65,EditBox.TextFormats.Standard, DataType.String, false);
				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcRouteID", "Route ID", "ReadingExportRoute.Route.RouteId", "The Id to uniquely identify a route.", 65, EditBox.TextFormats.Standard, DataType.String, false);
				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcRouteStatus", "Status Of Last Export", "ReadingExportRoute.LatestReadingExportRouteDetail.Status", "Status of route participating in the export schedule.", 150, EditBox.TextFormats.Standard, DataType.String, false);
				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcIsHasException", "Export Has Exceptions", "ReadingExportRoute.LatestReadingExportRouteDetail.IsHasException", "Indicates whether few meters in this route did not qualify as a valid meter for the scheduled export.", 150, EditBox.TextFormats.Standard, DataType.String, false );
				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcRouteIsImported", "Imported", "ReadingExportRoute.LatestReadingExportRouteDetail.IsImported", "Whether routes participating in the Export scheduled were imported back into the system or not.", 70, EditBox.TextFormats.Standard, DataType.String, false );
				this.CreateChildGridColumns(objgscbReadingExportRoutes, "gcRouteIsOverwritten", "Overwritten", "ReadingExportRoute.HaveBeenOverWrittenFlag", "Identifies that Route is been overwritten and is used in another new Export Schedule.", 80, EditBox.TextFormats.Standard, DataType.String, false );
			}
			else {
                objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find Control " + p_sReadingExportSearchResultGrid + " (Grid) in BindChildGridForRoutes().");
			}
			return objResult;
		}

        /// <summary>
        /// Creates and builds select Operative and join operative
        /// </summary>
        private Result BuildSelectAndWhereDBOperatives(DBOperativeCollection p_dbSelect, DBOperativeCollection p_dbWhere, string p_sExportImportObject) {
			Result objResult = Result.Success;

			p_dbSelect.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, p_sExportImportObject));
			DateTime dtSelectedDate;
			bool bIsEquals = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_SCHEDULEDATEEQUALRadioButton)));
			if (bIsEquals) {
				dtSelectedDate = Convert.ToDateTime(GetControlValueContaining(m_SCHEDULEDATEEQUALSEditBox));
				// A date equal to NullDefault.DateTimeDefault counts as no date entered, and no
				// equals condition is added.
				if (!dtSelectedDate.Equals(NullDefault.DateTimeDefault)) {
					p_dbWhere.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, p_sExportImportObject + ".Schedule.TimeSchedule.StartingDate", ComparisonOperator.GreaterThanOrEqual, dtSelectedDate.Date));
					p_dbWhere.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, p_sExportImportObject + ".Schedule.TimeSchedule.StartingDate", ComparisonOperator.LessThan, dtSelectedDate.Date.AddDays(1)));
				}
			}
			// Days-ahead and between radio buttons are read by literal ids; the three modes are
			// checked independently, so any that report true each add their conditions.
			bool bIsDaysAhead = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining("rdoDaysAhead")));
			int iNoOfDays;
			if (bIsDaysAhead) {
				iNoOfDays = Welririx.Core.Converter.CastToInt(GetControlValueContaining(m_SCHEDULEDATEDAYSAHEADEditBox));
			    // Uses the server application's date, and only its date part is compared, so the
			    // time of day does not shift the boundary.
			    dtSelectedDate = ServerApplication.GetDateNow().AddDays(iNoOfDays);
				p_dbWhere.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, p_sExportImportObject + ".Schedule.TimeSchedule.StartingDate", ComparisonOperator.GreaterThanOrEqual, dtSelectedDate.Date));
			}
			bool bIsDateBetween = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining("rdoScheduleDateBetween")));
			string sFromScheduleDate;
			string sToScheduleDate;
			if (bIsDateBetween) {
				// The search range is fetched by its decorated name, and its first two items are
				// cast to TextBox; a blank box adds no condition on that side.
				SearchRange srSCHEDULEDATE = this.GetControlValue(this.GetDecoratedName(m_SCHEDULEDATESearchRange)) as SearchRange;
				sFromScheduleDate = ((System.Web.UI.WebControls.TextBox)srSCHEDULEDATE.Items[0]).Text;
				sToScheduleDate = ((System.Web.UI.WebControls.TextBox)srSCHEDULEDATE.Items[1]).Text;
				if (!sFromScheduleDate.Equals(NullDefault.StringDefault)) {
					p_dbWhere.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, p_sExportImportObject +".Schedule.TimeSchedule.StartingDate", ComparisonOperator.GreaterThanOrEqual, sFromScheduleDate));
				}
				if (!sToScheduleDate.Equals(NullDefault.StringDefault)) {
					p_dbWhere.Add(new IDOperativeByCommonID(m_sPRODUCTFAMILY, p_sExportImportObject +".Schedule.TimeSchedule.StartingDate", ComparisonOperator.LessThanOrEqual, sToScheduleDate));
				}
			}
		return objResult;
		}

		/// <summary>
        /// Clear all editbox
		/// </summary>
		/// 
		private Result ClearEditBox (string[] p_arrControls) {
			Result objResult = Result.Success;
			foreach (string sControl in p_arrControls) {
				if (sControl.ToUpper().IndexOf("SCHEDULEDATEFROM") > NullDefault.IntDefault || sControl.ToUpper().IndexOf("SCHEDULEDATETO") > NullDefault.IntDefault) {
					objResult += Page.AddCommand( new CmdSetControlAttribute( sControl, "Text", NullDefault.StringDefault));
				}
				else {
					objResult += SetControlValueContaining (GetDecoratedName(sControl), NullDefault.StringDefault);
				}
			}
			return objResult;
		}

		/// <summary>
		/// Displays the Export Type tab in the user control container based on Export Type
		/// and binds the route child columns to its appropriate grid
		/// </summary>
		/// 
		private Result DisplayExportTypeTabPages(ExportType p_eExportType) {
            Result objResult = Result.Success;
            switch (p_eExportType) {
                case ExportType.Cycle:
                    objResult += SwapView( m_EXPORTTYPEUserControlContainer, this.PagePath + @"/" + m_LOOKUPREADINGEXPORTCYCLEEXPORTTYPETABPage);
                    objResult += BindChildGridForRoutes(m_READINGEXPORTCYCLEEXPORTTYPESEARCHRESULTGrid);
                    break;
                case ExportType.SelfImport:
                    objResult += SwapView(m_EXPORTTYPEUserControlContainer, this.PagePath + @"/" + m_LOOKUPREADINGEXPORTSELFIMPORTTYPETABPage);
                    objResult += BindChildGridForRoutesInSelfImport();
                    break;
                default:
					objResult += SwapView( m_EXPORTTYPEUserControlContainer, this.PagePath + @"/" + m_LOOKUPREADINGEXPORTCYCLEEXPORTTYPETABPage);
					objResult += BindChildGridForRoutes(m_READINGEXPORTCYCLEEXPORTTYPESEARCHRESULTGrid);
					break;
			}
			return objResult;
		}
		/// <summary>
		/// Fill all dropdown boxes
		/// </summary>
		/// Param:p_sDropDownBoxIDs denotes Name of the DropDownBox Control/ID
		///											---------
		///										ddScheduleType
		///										ddbStatus
		/// 
		private Result FillDropDownBoxes(params string[] p_sDropDownBoxIDs ) {
			Result objResult = Result.Success;

			string[] sScheduleType; 
			string sScheduleTypeValue;
			ExportType eScheduleType;
            
            string[] sType;
            string sTypeValue;
			

			DropDownBox objDropDownBox;
			foreach(string sDropDownBoxID in p_sDropDownBoxIDs) {
				objDropDownBox = this.FindControl(sDropDownBoxID) as DropDownBox;
				if(objDropDownBox != null) {
					switch(sDropDownBoxID) {
						case m_SCHEDULETYPEDropDownBox:  //DropDownBoxScheduleType
							sScheduleType = Enum.GetNames(typeof(ExportType));
							foreach (string sScheduleTypeName in sScheduleType) {
								sScheduleTypeValue = sScheduleTypeName;
								eScheduleType = (ExportType) Enum.Parse(typeof(ExportType), sScheduleTypeValue);
								// Items appear in enum declaration order, and each item's value is
								// the enum name, which the search later parses back.
								if(!eScheduleType.Equals(ExportType.ServiceRequestBatch) && !eScheduleType.Equals(ExportType.WorkOrder)) {
                                    if (eScheduleType.Equals(ExportType.SelfImport)) {
                                        objDropDownBox.Items.Add(new DropDownItem("Self Import", sScheduleTypeValue, NullDefault.StringDefault));
                                    }
                                    else {
                                        objDropDownBox.Items.Add(new DropDownItem("Export", sScheduleTypeValue, NullDefault.StringDefault));
                                    }
								}
							}
							break;

						case m_STATUSDropDownBox: // DropDown Status
							sType = Enum.GetNames(typeof(ReadingExportStatus));
							foreach (string sTypeName in sType) {
								sTypeValue = sTypeName;
								// The All item's value is the string default, so selecting it
								// gives an empty status and the search applies no status filter.
								if(sTypeValue.Equals(Converter.CastToString(ReadingExportStatus.All))) {
									objDropDownBox.Items.Add(new DropDownItem("All",NullDefault.StringDefault, NullDefault.StringDefault));
								}
								else {
									if(sTypeValue.Equals(Converter.CastToString(ReadingExportStatus.Success)) || 
                                        sTypeValue.Equals(Converter.CastToString(ReadingExportStatus.Failure)) || 
                                        sTypeValue.Equals(Converter.CastToString(ReadingExportStatus.Partial))) {
										objDropDownBox.Items.Add(new DropDownItem(sTypeValue, sTypeValue, NullDefault.StringDefault));
									}
									
								}
							}
							break;
					}
				}	
				else {
					objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find Control " + sDropDownBoxID + " (DropDownBox ) in FillDropDownBoxes().");
				}	
			}
			return objResult;
		}

		/// <summary>
		/// Adds a reading export schedule to the component collection
		/// that matches its export type (Cycle, Service Request or Work Order)
		/// </summary>

		private Result FillReadingExportSchedulesObjectByExportType(ExportType p_eExportType, IReadingExportSchedule p_objReadingExportSchedule) {
			Result objResult = Result.Success;
			
			IReadingExportScheduleCollection objReadingExportSchedulesCycle;
			IReadingExportScheduleCollection objReadingExportSchedulesServiceRequest;
			IReadingExportScheduleCollection objReadingExportSchedulesWorkOrder;
			switch (p_eExportType) {
				case ExportType.Cycle:
					objReadingExportSchedulesCycle = this.CompList.GetByID(m_READINGEXPORTSCHEDULESCycle) as IReadingExportScheduleCollection ;
					if (objReadingExportSchedulesCycle != null) {
						objResult += objReadingExportSchedulesCycle.Add(p_objReadingExportSchedule);
					}
					else {
                        objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null object objReadingExportSchedulesCycle in CompList in FillReadingExportSchedulesObjectByExportType().");
					}
					break;

				case ExportType.ServiceRequestBatch:
					objReadingExportSchedulesServiceRequest = this.CompList.GetByID(m_READINGEXPORTSCHEDULESServiceRequest) as IReadingExportScheduleCollection ;
					if (objReadingExportSchedulesServiceRequest != null) {
						objResult += objReadingExportSchedulesServiceRequest.Add(p_objReadingExportSchedule);
					}
					else {
                        objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null object objReadingExportSchedulesServiceRequest in CompList in FillReadingExportSchedulesObjectByExportType().");
					}
					break;

				case ExportType.WorkOrder:
					objReadingExportSchedulesWorkOrder = this.CompList.GetByID(m_READINGEXPORTSCHEDULESWorkOrder) as IReadingExportScheduleCollection ;
					if (objReadingExportSchedulesWorkOrder != null) {
						objResult += objReadingExportSchedulesWorkOrder.Add(p_objReadingExportSchedule);
					}
					else {
                        objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null object objReadingExportSchedulesWorkOrder in CompList in FillReadingExportSchedulesObjectByExportType().");
					}
					break;
			}
			return objResult;
		}

        /// <summary>
        /// Method to fill in the childgrids for Routes
        /// </summary>
        private Result BindChildGridForRoutesInSelfImport() {
            Result objResult = Result.Success;

            Grid objGridReadingImportSelfSearchResult = this.FindControl(m_SELFIMPORTSCHEDULEGrid) as Grid;
            GridSubColumnBind objgscbReadingImportRoutes;
            if (objGridReadingImportSelfSearchResult != null) {
                objgscbReadingImportRoutes = new GridSubColumnBind();
                objGridReadingImportSelfSearchResult.Columns.Add(objgscbReadingImportRoutes);
                objgscbReadingImportRoutes.Bind = "ReadingImportRoutes";

                this.CreateChildGridColumns(objgscbReadingImportRoutes, "gcReadingImportRouteKey", "ReadingImportRoute Key", "ReadingImportRoute.ReadingImportRouteKey", "ReadingImportRoute Key",
                    NullDefault.IntDefault, EditBox.TextFormats.Numeric, DataType.Integer, true);

                objgscbReadingImportRoutes.PrimaryColumn = "gcReadingImportRouteKey";

                // Passing true shows the cycle and route id columns; the widths are read by
                // position as listed at the start of CreatesChildGridColumnsForImport.
                this.CreatesChildGridColumnsForImport(objgscbReadingImportRoutes, true, "ReadingImportRoute", 65, 65, 237, 103, 95, 133, 163, 140);

            }
            return objResult;
        }

        /// <summary>
        /// Sets the out flag when an export file name exists. For a schedule that joins all routes
        /// into one file it checks the latest export activity's file name; otherwise it scans the
        /// routes and stops at the first whose latest detail has a file name. The Result returned
        /// is always Success.
        /// </summary>
        private Result CheckForExportFile(IReadingExportSchedule p_objReadingExportSchedule, out bool p_bIsExportFileFound) {
            Result objResult = Result.Success;
            p_bIsExportFileFound = false;

            if (p_objReadingExportSchedule.IsConcatRoutesToOneFile) {
                if (!p_objReadingExportSchedule.LatestReadingExportActivity.FileName.Equals(NullDefault.StringDefault)) {
                    p_bIsExportFileFound = true;
                }
            }
            else {
                foreach (IReadingExportRoute curReadingExportRoute in p_objReadingExportSchedule.ReadingExportRoutes) {
                    if (!curReadingExportRoute.LatestReadingExportRouteDetail.FileName.Equals(NullDefault.StringDefault)) {
                        p_bIsExportFileFound = true;
                        break;
                    }
                }
            }
            return objResult;
        }

        #region Javaclass calls
        /// <summary>
        /// Creates the child grid columns of the import routes
        /// </summary>
        private void CreatesChildGridColumnsForImport(GridSubColumnBind p_gscbReadingImportRoutes, bool p_bIsCycleOrRouteIDForImportShow, string p_sPrefixBindString, params object[] p_objGridColumnsWidth) {

            // there are 8 elements  in p_objGridColumnsWidth:
            // params[0] gcCycle - 65
            // params[1] gcRouteID - 65
            // params[2] gcImportRouteFileName - 237
            // params[3] gcImportRouteStatus  - 103
            // params[4] gcHasImportException - 95
            // params[5] gcImportRouteMeterReadCount - 133
            // params[6] gcImportedMeterReadCount - 163
            // params[7] gcLastMeterReadDate - 140

            if (p_bIsCycleOrRouteIDForImportShow) {
                // Cycle and route id columns are added only when the flag is true; each width is
                // taken from the params array by index and converted with CastToInt.
                this.CreateChildGridColumns(p_gscbReadingImportRoutes, "gcCycle", "Cycle", p_sPrefixBindString + ".Route.ReadingCycle.Code", "The cycle to which routes are assigned."
                            , Welririx.Core.Converter.CastToInt(p_objGridColumnsWidth[0])
                            , EditBox.TextFormats.Standard
                            , DataType.String
                            , false
                );

                this.CreateChildGridColumns(p_gscbReadingImportRoutes, "gcRoute", "RouteID", p_sPrefixBindString + ".Route.RouteId", "The Id to uniquely identify a route.", 
                                Welririx.Core.Converter.CastToInt(p_objGridColumnsWidth[1])
                                , EditBox.TextFormats.Standard
                                , DataType.String
                                , false
                );
            }

            // Import columns bind under the given prefix to the latest import route detail, so the
            // same method can serve any object exposing those properties.
            this.CreateChildGridColumns (p_gscbReadingImportRoutes, "gcImportRouteFileName", "Import File Name", p_sPrefixBindString + ".LatestReadingImportRouteDetail.ImportFileName", "The import file against which Import process has to run."
                                                                            , Welririx.Core.Converter.CastToInt(p_objGridColumnsWidth[2])
                                                                            , EditBox.TextFormats.Standard
                                                                            , DataType.String
                                                                            , false
                );

            this.CreateChildGridColumns (p_gscbReadingImportRoutes, "gcImportRouteStatus", "Status of Last Import", p_sPrefixBindString + ".LatestReadingImportRouteDetail.Status", "Status of routes imported."
                                                                            , Welririx.Core.Converter.CastToInt(p_objGridColumnsWidth[3])
                                                                            , EditBox.TextFormats.Standard
                                                                            , DataType.String
                                                                            , false
                );

            this.CreateChildGridColumns (p_gscbReadingImportRoutes, "gcHasImportException", "Import Has Exceptions", p_sPrefixBindString + ".LatestReadingImportRouteDetail.HasImportException", "Indicates whether few meters in this route did not qualify as a valid meter for the scheduled import."
                                                                                , Welririx.Core.Converter.CastToInt(p_objGridColumnsWidth[4])
                                                                                , EditBox.TextFormats.Standard
                                                                                , DataType.String
                                                                                , false
                );
        }
        /// <summary>
        /// disables and hides import schedule buttons based on the reading import setup
        /// </summary>
        private Result DisableAndHideImportScheduleButtons() {
            Result objResult = Result.Success;

            NavigationBar navigationbarReadingExportSchedule = this.FindControl(m_READINGEXPORTSCHEDULENavigationBar) as NavigationBar;
            if (navigationbarReadingExportSchedule != null) {
                foreach (Welririx.UI.Web.Controls.Button objButton in navigationbarReadingExportSchedule.Items) {
                    if (objButton.ID.Equals(m_SELFIMPORTButton)) {
                        // A fresh setup component is created and loaded each time the self-import
                        // button is met; if loading fails the button keeps its current visibility.
                        IReadingImportSetup objReadingImportSetup = this.NewComponent(m_READINGIMPORTSETUPMoniker, this.CurrentUser) as IReadingImportSetup;
                        if (objReadingImportSetup != null) {
                            objResult += LoadReadingImportSetup(objReadingImportSetup);
                            if (objResult.IsSuccess) {
                                if (objReadingImportSetup.IsRejectNonExportedRoute) {
                                    objButton.Visible = false;
                                }
                            }
                        }
                        else {
                            objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create object of ReadingImportSetup in EnableDisableImportScheduleButtons().");
                        }
                    }
                    else if (objButton.ID.Equals(m_IMPORTEXPORTEDROUTESButton)) {
                        objButton.Enabled = false;
                    }
                }
            }
            else {
                objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find navigation bar control named " + m_READINGEXPORTSCHEDULENavigationBar + " in EnableDisableImportScheduleButtons().");
            }
            return objResult;
        }

        /// <summary>
        /// Finds the import schedule linked to the selected row of the cycle grid. A selected key
        /// of 1 or less, or none, counts as no selection. The grid's data source is scanned for the
        /// schedule whose key matches, and its LinkedReadingImportSchedule is returned. No match
        /// leaves the out value null with a successful Result.
        /// </summary>
        private Result GetImportScheduleForSelectedExportSchedule(out IReadingImportSchedule p_objReadingImportSchedule) {
            Result objResult = Result.Success;
            p_objReadingImportSchedule = null;
            GridState objGridState = GetControlValueContaining(m_READINGEXPORTCYCLEEXPORTTYPESEARCHRESULTGrid) as GridState;
            if (objGridState != null) {
                if ((objGridState.SelectedKey != null) && (Converter.CastToInt(objGridState.SelectedKey) > 1)) {
                    IReadingExportScheduleCollection objExportSchedules = objGridState.DataSource as IReadingExportScheduleCollection;
                    if (objExportSchedules != null) {
                        foreach (IReadingExportSchedule curReadingExportSchedule in objExportSchedules) {
                            if (curReadingExportSchedule.ReadingExportScheduleKey.Equals(Converter.CastToInt(objGridState.SelectedKey))) {
                                p_objReadingImportSchedule = curReadingExportSchedule.LinkedReadingImportSchedule;
                                break;
                            }
                        }
                    }
                    else {
                        objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null object ReadingExportScheduleCollection in GetImportScheduleForSelectedExportSchedule().");
                    }
                }
            }
            else {
                objResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find GridState in GetImportScheduleForSelectedExportSchedule().");
            }
            return objResult;
        }


        /// <summary>
        /// Loads the EntireDatabase import setups and copies the first one into the given object;
        /// with no setups the object is left as it was. The collection load result replaces the
        /// running Result instead of adding to it.
        /// </summary>
        private Result LoadReadingImportSetup(IReadingImportSetup p_objReadingImportSetup) {
            Result objResult = Result.Success;
            IReadingImportSetupCollection objReadingImportSetupCollection = this.NewComponent(m_READINGIMPORTSETUPSMoniker, this.CurrentUser) as IReadingImportSetupCollection;
            if (objReadingImportSetupCollection != null) {
                objResult = objReadingImportSetupCollection.GetReadingImportSetup(ImportType.EntireDatabase);
            }
            else {
                objResult = new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "ReadingImportSetups component is NULL in LoadExportOptions().");
            }
            // If the collection could not be created, this check fails and a FAILEDLoad error is
            // added to the NULLComponent error, so Count is never read on a null collection.
            if (objResult.IsSuccess) {
                if (objReadingImportSetupCollection.Count > NullDefault.IntDefault) {
                    objResult += p_objReadingImportSetup.CopyFrom(objReadingImportSetupCollection[0]);
                }
            }
            else {
                objResult += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to loadReadingImportSetupCollection in LoadReadingImportSetup().");
            }
            return objResult;
        }

        /// <summary>
        /// Enables the import exported routes button only when an export file was found, and
        /// disables it otherwise; the self-import button is not touched here.
        /// </summary>
        private Result SwitchOnOffImportExportedRouteAndSelfImportButtons(bool p_bIsExportFileFound) {
            Result objResult = Result.Success;
            if (p_bIsExportFileFound) {
                objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, false));
            }
            else {
                objResult += Page.AddCommand(new CmdSetInternalButtonDisabled(m_IMPORTEXPORTEDROUTESButton, true));
            }
            return objResult;
        }
        #endregion

        #region Creatcontrols
        /// <summary>
        /// Creates the children grid columns.
        /// </summary>
        private void CreateChildGridColumns(GridSubColumnBind p_gscbSubGrid, string p_sGridColumnID, string p_sDisplayName, string p_sBind, string p_sToolTip, int p_iWidth, EditBox.TextFormats p_eTextFormat, DataType p_eDataType, bool p_bIsHideAlways) {
			GridColumn objGridColumnCreated = new GridColumn(p_sGridColumnID, p_sDisplayName, p_sBind);
			objGridColumnCreated.ToolTip = p_sToolTip;
			objGridColumnCreated.Width = System.Web.UI.WebControls.Unit.Pixel(p_iWidth);
			objGridColumnCreated.Format = p_eTextFormat;
			objGridColumnCreated.DataType = p_eDataType;
			objGridColumnCreated.HideAlways = p_bIsHideAlways;
			p_gscbSubGrid.Columns.Add(objGridColumnCreated);
		}

		/// <summary>
		/// Creates tab page
		/// </summary>

		private TabPage CreateTabPage(string p_sTabPageID, string p_sTabTitle, string p_sMethod) {
			TabPage objTabPage = new TabPage();
			objTabPage.ID = p_sTabPageID;
			objTabPage.Title = p_sTabTitle;
			objTabPage.Method = p_sMethod;
			return objTabPage;
		}
		#endregion

		/// <summary>
		/// Enables or disables the given edit boxes
		/// </summary>
		///	
		private Result EnableEditBox (string[] p_arrControls, bool p_bIsEnable) {
			Result objResult = Result.Success;
			foreach (string sControl in p_arrControls) {
				objResult += Page.AddCommand( new CmdSetControlAttribute( sControl, "enabled", p_bIsEnable));
			}
			return objResult;
		}

		#endregion
	}
}
