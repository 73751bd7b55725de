/*
 * Runs the info viewer window for one meter reading export schedule. A user can review its routes
 * and export options, add or remove routes, schedule a first run, reschedule or rerun it, inspect
 * run history and meter counts, and delete it. InitView or the next and previous buttons store the
 * schedule key in state. InitialLoad then loads the schedule and the first meter reading export
 * setup into the components SetDefaultValues placed in CompList, and every tab handler renders
 * from those shared components. A schedule without export activities shows an editable routes grid
 * and options; once activities exist the routes tab becomes a run summary and the options are
 * locked. Grid edits live in the routes grid data plus two state lists, which
 * ScheduleReadingExportRouteRun and the route picker read.
 */
using System;
using System.Collections;
using System.Web;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
    #region class WaterMeterExportInfoviewerApplet

    /// <summary>
    /// Defines the layout and behaviour for the UI with name "Reading Export Infoviewer"
    /// </summary>
    public class WaterMeterExportInfoviewerApplet : InfoViewerApplet
    {
        #region AppletResultCodes
        /// <summary>
        /// Specify unique codes to be supplied to Welririx.Core.Result class when some error occurs, these
        /// cods will be used to store log....
        /// </summary>
        public struct AppletResultCodes
        {
            /// <summary>
            /// To represent component has got null value.
            /// </summary>
            public static long NULLComponent = 0;

            /// <summary>
            /// To represent any operation failed.
            /// </summary>
            public static long FAILEDOperation = 1;

            /// <summary>
            /// To represent grid state has got null value.
            /// </summary>
            public static long NULLGridState = 2;

            /// <summary>
            /// To represent that control is not found.
            /// </summary>
            public static long NOTFOUNDControl = 3;

            /// <summary>
            /// To represent any operation failed.
            /// </summary>
            public static long FAILEDLoad = 4;

            /// <summary>
            /// To represent invalid key.
            /// </summary>
            public static long INVALIDKey = 5;
        }
        #endregion

        #region Enums
        /// <summary>
        /// Specifies the reading export route has been newly scheduled or has been retrieved from the schedule/activity
        /// database.
        /// </summary>
        private enum ReadingExportRouteMode
        {
            /// <summary>
            /// The enum values are cast to char, and the one-character strings are stored in each
            /// route row's gcMode column. Old marks a route that came from the schedule's saved
            /// routes; New marks one added through the route picker in this view. The filters
            /// gcMode = 'N' in OnScheduleRun and OnConfirmCreateAlreadyScheduledRouteSchedule pick
            /// out new rows only while New's character form equals that letter, so these values and
            /// those filters must change together.
            /// </summary>
            Old = 79,  //Retrieved from ReadingExportRoutes.
            New = 78   //Newly scheduled.
        }
        #endregion

        #region Constants
        /// <summary>
        /// Control IDs on the export options tab. Several are passed through GetDecoratedName to
        /// address the client-side control. OnMeterCheckChanged matches the event source by
        /// checking that its ID ends with one of the checkbox names, so each of these strings has
        /// to stay a distinct suffix of the decorated IDs.
        /// </summary>
        private const string m_RECEIVERCODEEditBox = "ebReceiverCode";
        private const string m_SENDERCODEEditBox = "ebSenderCode";
        private const string m_EXCLUDEMETERSBILLEDCheckBox = "chkExcludeMetersBilled";
        private const string m_EXCLUDEMETERSSERVICEREQUESTCheckBox = "chkExcludeMetersServiceRequest";
        private const string m_EXCLUDEMETERSLASTREADINGCheckBox = "chkExcludeMetersLastReading";
        private const string m_EXCLUDEBILLEDDAYSEditBox = "ebExcludeBilledDays";
        private const string m_EXCLUDESRBEFOREDAYSEditBox = "ebExcludeServiceRequestBeforeDays";
        private const string m_EXCLUDESRAFTERDAYSEditBox = "ebExcludeServiceRequestAfterDays";
        /// <summary>
        /// This constant and m_EXPORTLASTREADINGDAYSAGOEditBox hold the same ID.
        /// EnableExportOptionsControls uses this one, while OnMeterCheckChanged and
        /// NullifyMeterEditBoxes use the other, so both name one edit box and must be renamed
        /// together.
        /// </summary>
        private const string m_EXPORTLASTREADINGDAYSEditBox = "ebExportLastReadingDaysAgo";
        private const string m_EXPORTOPTIONSALLOWOUTSTANDINGCheckBox = "chkAllowOutstandingRoutes";
        private const string m_CONCATENATEROUTESCheckBox = "chkConcatenateRoutes";
        /// <summary>
        /// Default tab page IDs used when RenderRoutesTab, RenderRerunRoutesTab or
        /// RenderExportOptionsTab run without keys, as DisplaySelectedReadingExportInfo calls them,
        /// so FillTab still knows which page receives the user control.
        /// </summary>
        private const string m_ROUTESTabPage = "tabRoutes";
        private const string m_EXPORTOPTIONSTabPage = "tabExportOptions";
        private const string m_EXCEPTIONSTabPage = "tabExceptions";
        /// <summary>
        /// The routes grid on the Routes tab. Its data table, first built by LoadRoutesGrid, is the
        /// working list of routes to schedule, and each route handler reads it back as a GridState
        /// through GetControlValueContaining.
        /// </summary>
        private const string m_ROUTEGrid = "grdRoute";
        /// <summary>
        /// The Allow Outstanding checkbox on the Routes tab, separate from
        /// m_EXPORTOPTIONSALLOWOUTSTANDINGCheckBox. EnableAllowOutstandingControl enables it only
        /// when the loaded setup allows outstanding routes, and OnAddReadingExportRoute and
        /// OnChangeAllowOutStanding read its value.
        /// </summary>
        private const string m_ALLOWOUTSTANDINGCheckBox = "chkAllowOutStanding";
        private const string m_SORTBYCOLUMNSDropDown = "ddSortByColumns";
        private const string m_EXPORTFILETEMPLATEDropDown = "ddExportFileTemplate";
        private const string m_EXPORTLASTREADINGDAYSAGOEditBox = "ebExportLastReadingDaysAgo";
        private const string m_RUNCOUNTERLabel = "lblRunCounter";
        private const string m_RERUNCOUNTERLabel = "lblRerunCounter";
        /// <summary>
        /// The tab pane IDs. The cycle export pane is the default target of the Render methods when
        /// no key names the pane. The rerun routes pane receives the extra Rerun History tab in
        /// RenderRerunRoutesTab.
        /// </summary>
        private const string m_CYCLEMETEREXPORTTabPane = "tpCycleMeterExport";
        private const string m_RERUNROUTESTabPane = "tpRerunRoutes";
        private const string m_SCHEDULERERUNOKButton = "btnOk";
        private const string m_EXPORTOPTIONSGroupArea = "gaCycleExport";
        /// <summary>
        /// History grid of earlier export activities, filled by OnClickRerunHistoryTab. Its
        /// selected row supplies the activity key for the route details grid and for the
        /// activity-based meter detail pop-ups, so its data must carry the
        /// gcReadingExportActivityKey column.
        /// </summary>
        private const string m_SCHEDULEDEXPORTHISTORYGrid = "gdScheduledExportHistory";
        /// <summary>
        /// Route details grid for the activity selected in the history grid. The route-based meter
        /// detail handlers read gcReadingExportRouteDetailKey from its selected row.
        /// </summary>
        private const string m_READINGEXPORTROUTEDETAILSGrid = "gdReadingExportRouteDetails";
        private const string m_SCHEDULEDATETIMEEditBox = "ebScheduleDateTime";
        private const string m_FILENAMELabel = "lblFileName";
        private const string m_RUNDURATIONLabel = "lblRunDuration";
        private const string m_EXCEPTIONMETERSLabel = "lblExceptionMeters";
        private const string m_EXPORTEDMETERSLabel = "lblExportedMeters";
        private const string m_CURRENTSTATUSVALUELabel = "lblCurrentStatusValue";
        /// <summary>
        /// Route grid on the rerun summary for the latest activity. The latest-activity meter
        /// detail handlers read gcReadingExportRouteDetailKey from its selected row, so its data
        /// must expose that column just like the route details grid.
        /// </summary>
        private const string m_LATESTACTIVITYROUTESGrid = "grdRoutes";
        private const string m_SCHEDULESTARTDATETIMEEditBox = "ebScheduleStartDateTime";

        //Pages.
        private const string m_READINGEXPORTINFOVIEWERPage = "WaterMeterExportInfoviewer.aspx";
        /// <summary>
        /// User controls loaded into tabs with FillTab, each addressed as PagePath plus the file
        /// name. The rerun history control is named inline in OnClickRerunHistoryTab instead of
        /// through a constant.
        /// </summary>
        private const string m_EXPORTRERUNROUTESPage = "WaterMeterExportInfoviewerRerunRoutesTab.ascx";
        private const string m_EXPORTROUTESPage = "WaterMeterExportInfoviewerRoutesTab.ascx";
        private const string m_EXPORTOPTIONSPage = "WaterMeterExportInfoviewerExportOptionsTab.ascx";
        private const string m_RERUNROUTESGRIDTABPage = "WaterMeterExportInfoviewerRerunRoutesGridTab.ascx";

        //Moniker.
        private const string m_READINGEXPORTSETUPMoniker = "Welririx.MeterManagement.Water.ReadingExportSetup";
        /// <summary>
        /// Component monikers passed to NewComponent. Each must name a type implementing the
        /// interface it is cast to with as; otherwise the cast yields null and the caller adds a
        /// NULLComponent result instead of throwing.
        /// </summary>
        private const string m_READINGEXPORTSETUPSMoniker = "Welririx.MeterManagement.Water.ReadingExportSetupCollection";
        private const string m_READINGEXPORTSCHEDULEMoniker = "Welririx.MeterManagement.Water.ReadingExportSchedule";
        private const string m_READINGEXPORTROUTEDETAILSMoniker = "Welririx.MeterManagement.Water.ReadingExportRouteDetailCollection";
        private const string m_READINGEXPORTROUTESMoniker = "Welririx.MeterManagement.Water.ReadingExportRouteCollection";
        private const string m_ROUTEMoniker = "Welririx.MeterManagement.Water.Route";
        /// <summary>
        /// Child applet opened by OnClickExportDirectoryPath. The chosen path comes back through
        /// OnCloseExportDirectoryPath.
        /// </summary>
        private const string m_EXPORTDIRECTORYSEARCHMoniker = "Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet";

        //CompList.
        private const string m_READINGEXPORTSETUP = "ReadingExportSetup";
        /// <summary>
        /// IDs under which SetDefaultValues registers the setup, schedule and route detail
        /// components in CompList. Every later CompList.GetByID lookup uses these same IDs, so all
        /// handlers in this class work on those three shared objects.
        /// </summary>
        private const string m_READINGEXPORTSCHEDULE = "ReadingExportSchedule";
        private const string m_READINGEXPORTROUTEDETAILS = "ReadingExportRouteDetails";

        //UI.
        private const int m_INFOVIEWERWidth = 865;
        /// <summary>
        /// Width and height passed to OpenWindow by InitView when the viewer is first shown.
        /// </summary>
        private const int m_INFOVIEWERHeight = 638;

        //ParamList
        private const string m_NODESORTBYCOLUMNS = "SortByColumns";
        /// <summary>
        /// Config node names passed to IReadingExportSetup.GetConfigItems by SetExportOptions. They
        /// fetch the items for the sort-by-columns drop-down and the export template drop-down.
        /// </summary>
        private const string m_NODETEMPLATE = "ExportTemplate";

        //StateVariables.
        private const string m_SVReadingExportScheduleKey = "ReadingExportScheduleKey";
        /// <summary>
        /// State keys. ReadingExportScheduleKey holds the schedule being viewed. DeletedRoutes
        /// holds an ArrayList of keys of Old rows removed from the routes grid, later passed to
        /// ScheduleRun. ExportOutstandingRoutes holds an ArrayList, written by LoadRoutesGrid, of
        /// keys of saved routes not flagged export outstanding.
        /// </summary>
        private const string m_SVDeletedRoutes = "DeletedRoutes";
        private const string m_SVExportOutstandingRoutes = "ExportOutstandingRoutes";

        //AppletMonikers.
        private const string m_ROUTESEARCHMoniker = "Welririx.MeterManagement.Water.WaterMeterExportRoutePopupApplet";
        /// <summary>
        /// Child applets: the route picker opened by OnAddReadingExportRoute, and the meter details
        /// pop-up opened by RenderExportedAndExceptionMetersDetail.
        /// </summary>
        private const string m_WATERMETEREXPORTINFOVIEWERMETERDETAILSAPPLETMoniker = "Welririx.MeterManagement.Water.WaterMeterExportInfoviewerMeterDetailsApplet";

        //EventID.
        private const string m_INVALIDSCHEDULEDATETIME = "INVALIDScheduleDateTime";
        /// <summary>
        /// Message IDs that DisplayMessage resolves to localized text through LoadLocalString. A
        /// few IDs, such as OVERWRITTENConfirmation and OUTSTANDINGPrompt, are passed as string
        /// literals instead of constants.
        /// </summary>
        private const string m_NOTSELECTEDEXPORTROUTE = "NOTSELECTEDExportRoute";
        private const string m_OUTSTANDINGCONFIRMATION = "OUTSTANDINGConfirmation";
        private const string m_DELETESCHEDULE = "DELETESchedule";
        private const string m_NOTFOUNDEXPORTSETUP = "NOTFOUNDExportSetup";
        private const string m_INVALIDRECEIVERCODE = "INVALIDReceiverCode";
        private const string m_INVALIDSENDERCODE = "INVALIDSenderCode";

        /// <summary>
        /// Defines the url for the perant web page.
        /// </summary>
        protected override string PageUrl { get { return PagePath + "/" + m_READINGEXPORTINFOVIEWERPage; } }
        #endregion

        #region Public Methods

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WaterMeterExportInfoviewerApplet() { }
        #endregion

        /// <summary>
        /// Clears/closes state object and the associated values in case control has switched from 
        /// one applet to other.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // All three state values belong to the schedule being viewed. Clearing them before the
            // base cleanup keeps a later viewer from reading another schedule's key or route
            // lists.
            this.ClearStateValue(m_SVReadingExportScheduleKey);
            this.ClearStateValue(m_SVDeletedRoutes);
            this.ClearStateValue(m_SVExportOutstandingRoutes);
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Overriden method to set default values and components.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result returnResult = Result.Success;
            // The base Result replaces the starting Success. Each component after the first is
            // created only while the accumulated result still reports success, so the first null
            // component stops the rest from being made.
            returnResult = base.SetDefaultValues();

            // NewComponent builds the type named by the moniker for the current user. The as-cast
            // turns a wrong or missing type into null, which is reported as a Result rather than
            // thrown.
            IReadingExportSetup objReadingExportSetup = NewComponent(m_READINGEXPORTSETUPMoniker, CurrentUser) as IReadingExportSetup;
            if(objReadingExportSetup != null)
            {
                CompList.Add(objReadingExportSetup, m_READINGEXPORTSETUP);
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportSetup component is NULL in SetDefaultvalues().");
            }

            if(returnResult.IsSuccess)
            {
                IReadingExportSchedule objReadingExportSchedule = NewComponent(m_READINGEXPORTSCHEDULEMoniker, CurrentUser) as IReadingExportSchedule;
                if(objReadingExportSchedule != null)
                {
                    CompList.Add(objReadingExportSchedule, m_READINGEXPORTSCHEDULE);
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportSchedule component is NULL in SetDefaultvalues().");
                }
            }

            if(returnResult.IsSuccess)
            {
                // The route detail collection starts empty here.
                // onActivitySelectShowReadingExportRouteDetails later sets it to an activity key
                // and loads it each time a history row is chosen.
                IReadingExportRouteDetailCollection objReadingExportRouteDetails = NewComponent(m_READINGEXPORTROUTEDETAILSMoniker, CurrentUser) as IReadingExportRouteDetailCollection;
                if(objReadingExportRouteDetails != null)
                {
                    CompList.Add(objReadingExportRouteDetails, m_READINGEXPORTROUTEDETAILS);
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportRouteDetailCollection component is NULL in SetDefaultvalues().");
                }
            }
            return returnResult;
        }

        #region InitView Method

        /// <summary>
        /// To show the requested reading export schedule information window.
        /// Use a parameter list, a datakey or null to specify the cycle key.
        /// </summary>
        /// <param name="p_objReadingExportScheduleKey">key of the reading export schedule to display the information.</param>
        public override Result InitView(Object p_objReadingExportScheduleKey)
        {
            Result returnResult = Result.Success;

            // Without this access right the method returns Success and opens nothing, so the
            // Result alone does not show whether the window appeared.
            if(CurrentUser.HasAccess(47357))
            {
                if(p_objReadingExportScheduleKey != null)
                {
                    // InitInfoViewer from the base receives the key and the CompList ID of the
                    // schedule component. Only after it succeeds is the key stored and the window
                    // opened.
                    returnResult += InitInfoViewer(p_objReadingExportScheduleKey, m_READINGEXPORTSCHEDULE);
                    if(returnResult.IsSuccess)
                    {
                        // The key is stored as an int. InitialLoad reads it back through
                        // LoadReadingExportSchedule, which skips any key of 1 or less, so such a
                        // key opens the window without loading a schedule.
                        int iKey = Converter.CastToInt(p_objReadingExportScheduleKey);
                        this.SaveStateValue(m_SVReadingExportScheduleKey, iKey);

                        //Open window.
                        returnResult += OpenWindow(this.PageUrl, m_INFOVIEWERWidth, m_INFOVIEWERHeight);
                    }
                }
                else
                {
                    // A null key opens no window and reports INVALIDKey.
                    returnResult += new Result(this, AppletResultCodes.INVALIDKey, ResultSeverity.Error, "Reading Export Schedule Key NOT FOUND in InitView().");
                }
            }
            return returnResult;
        }
        #endregion

        #region InitialLoad Method

        /// <summary>
        /// Overriden method to load the reading export schedule data.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result returnResult = Result.Success;

            // base.InitialLoad replaces the starting Success. The schedule is loaded first, and
            // the setup only if that load succeeded.
            returnResult = base.InitialLoad();

            if(returnResult.IsSuccess)
            {
                //Load the selected schedule record.
                returnResult += LoadReadingExportSchedule();

                //Load Readingexport setups.
                if(returnResult.IsSuccess)
                {
                    // LoadReadingExportSetup can show a message and close the view when no meter
                    // reading export setup exists.
                    returnResult += LoadReadingExportSetup();
                }
            }
            return returnResult;
        }
        #endregion

        #region InfoNextButtonClicked Method

        /// <summary>
        /// Overridden method fetches the next record.
        /// </summary>
        public override Result InfoNextButtonClicked(object p_objReadingExportScheduleKey, bool p_bWindowClosed)
        {
            Result returnResult = Result.Success;
            // A null key skips the base navigation and reports INVALIDKey. Because the save below
            // needs success, the state key then keeps its previous value.
            if(p_objReadingExportScheduleKey != null)
            {
                returnResult += base.InfoNextButtonClicked(p_objReadingExportScheduleKey, p_bWindowClosed);
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.INVALIDKey, ResultSeverity.Error,
                                            "Invalid ReadingExportScheduleKey in InfoNextButtonClicked().");
            }

            if(returnResult.IsSuccess)
            {
                // The new key is saved in state before DisplaySelectedReadingExportInfo redraws
                // the Routes and Export Options tabs from the CompList schedule.
                int iKey = Converter.CastToInt(p_objReadingExportScheduleKey);
                this.SaveStateValue(m_SVReadingExportScheduleKey, iKey);

                // The redraw is skipped when the key's string form equals
                // NullDefault.StringDefault.
                if(!Converter.CastToString(p_objReadingExportScheduleKey).Equals(NullDefault.StringDefault) &&
                    returnResult.IsSuccess)
                {
                    returnResult += DisplaySelectedReadingExportInfo();
                }
            }
            return returnResult;
        }
        #endregion

        #region InfoPreviousButtonClicked Method

        /// <summary>
        /// Fetches the previous.
        /// </summary>
        /// <param name="p_objReadingExportScheduleKey">The previous cycle key.</param>
        /// <param name="p_bWindowClosed">True if the window has been closed since the last operation.</param>
        public override Result InfoPreviousButtonClicked(Object p_objReadingExportScheduleKey,
            bool p_bWindowClosed)
        {
            Result returnResult = Result.Success;

            // Mirrors InfoNextButtonClicked. A null key reports INVALIDKey; otherwise the base
            // navigation runs, the key is saved as an int, and both tabs are redrawn unless the
            // key's string form is NullDefault.StringDefault.
            if(p_objReadingExportScheduleKey != null)
            {
                returnResult += base.InfoPreviousButtonClicked(p_objReadingExportScheduleKey, p_bWindowClosed);
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.INVALIDKey, ResultSeverity.Error, "Invalid ReadingExportScheduleKey in InfoPreviousButtonClicked().");
            }

            if(returnResult.IsSuccess)
            {
                //Save ReadingExportScheduleKey;
                int iKey = Converter.CastToInt(p_objReadingExportScheduleKey);
                this.SaveStateValue(m_SVReadingExportScheduleKey, iKey);

                if(returnResult.IsSuccess && !(
                    Converter.CastToString(p_objReadingExportScheduleKey).Equals(NullDefault.StringDefault)))
                {
                    returnResult += DisplaySelectedReadingExportInfo();
                }
            }
            return returnResult;
        }
        #endregion

        #region Control Events

        /// <summary>
        /// Dummy Method which is called when control transfers from one tab to other.
        /// </summary>
        /// <returns>Result.Success.</returns>
        public Result DummyTabFill(params Object[] p_objKeys)
        {
            // Does nothing and returns Success, so a tab switch bound to this handler loads no
            // data.
            Result returnResult = Result.Success;
            return returnResult;
        }

        /// <summary>
        /// Called by the control when the 'Export Options' tab is clicked.
        /// </summary>
        public Result OnClickExportOptionsTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            // Delegates to RenderExportOptionsTab. The first key, when given, names the tab page
            // to fill within the pane that raised the event.
            returnResult += RenderExportOptionsTab(p_objKeys);
            return returnResult;
        }

        /// <summary>
        /// Called by the control when the 'Routes' tab is clicked.
        /// </summary>
        public Result OnClickRoutesTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            // Delegates to RenderRoutesTab, which picks the scheduled or the rerun routes view
            // depending on whether the schedule has export activities.
            returnResult += RenderRoutesTab(p_objKeys);
            return returnResult;
        }

        /// <summary>
        /// Loads the rerun routes grid control into the clicked tab. p_objKeys[0] is the tab page
        /// ID and must be present, since indexing an empty array throws.
        /// </summary>
        public Result OnClickRerunRoutesGridTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            returnResult += FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), PagePath + "/" + m_RERUNROUTESGRIDTABPage);
            return returnResult;
        }

        public Result OnClickRerunHistoryTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            // Fills the clicked tab with the rerun history control, then rebuilds the history grid
            // from the schedule's activities. Like the routes grid tab, it needs at least one key.
            returnResult += FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), PagePath + "/WaterMeterExportInfoviewerRerunHistoryTab.ascx");

            //Load the reading export activities grid.
            if(returnResult.IsSuccess)
            {
                IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                if(objReadingExportSchedule != null)
                {
                    // Column names match the grid's column IDs.
                    // SelectRerunActivityKeyForMetersDetail later reads gcReadingExportActivityKey
                    // from a selected row, so that column must stay.
                    DataTable dtReadingExportActivities = new DataTable();

                    dtReadingExportActivities.Columns.Add(new DataColumn("gcReadingExportActivityKey", typeof(int)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcActivityStartDateTime", typeof(DateTime)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcActivityStopDateTime", typeof(DateTime)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcRunDuration", typeof(string)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcSchdFileName", typeof(string)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcActivityStatus", typeof(string)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcRunNumber", typeof(int)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcRerunNumber", typeof(int)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcNoOfExportedMeters", typeof(int)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcNoOfExcepMeters", typeof(int)));
                    dtReadingExportActivities.Columns.Add(new DataColumn("gcAddedBy", typeof(string)));

                    // Each activity except the latest becomes a history row, because the latest
                    // activity is shown by the rerun summary instead.
                    foreach(IReadingExportActivity objReadingExportActivity in objReadingExportSchedule.ReadingExportActivities)
                    {
                        DateTime dtActivityStartDateTime = objReadingExportActivity.StartDateTime;

                        // An activity counts as the latest when its start time equals
                        // LatestReadingExportActivity's start time. Any activities sharing that
                        // exact start time are therefore all left out.
                        if(!(dtActivityStartDateTime.Equals(objReadingExportSchedule.LatestReadingExportActivity.StartDateTime)))
                        {
                            // Run duration is stop minus start in ticks, formatted by
                            // GetFormatedTime. An activity that stopped 1 hour, 2 minutes and 5
                            // seconds after it started shows as 1 hr 2 min 5 sec. Meter totals
                            // come from GetNoOfMeters over the activity's route details.
                            dtReadingExportActivities.Rows.Add
                                (objReadingExportActivity.ReadingExportActivityKey,
                                    objReadingExportActivity.StartDateTime,
                                    objReadingExportActivity.StopDateTime,
                                    GetFormatedTime(new TimeSpan(objReadingExportActivity.StopDateTime.Ticks -
                                                                objReadingExportActivity.StartDateTime.Ticks)),
                                                                objReadingExportActivity.FileName,
                                                                Converter.CastToString(objReadingExportActivity.Status),
                                                                objReadingExportActivity.RunNumber,
                                                                objReadingExportActivity.RerunNumber,
                                                                GetNoOfMeters(WaterMeterExportEnums.MeterStatus.Exported, objReadingExportActivity),
                                                                GetNoOfMeters(WaterMeterExportEnums.MeterStatus.Exception, objReadingExportActivity),
                                                                objReadingExportActivity.AddedBy
                                    );
                        }
                    }

                    // The grid is found as a page control rather than through its GridState, and
                    // the built table is bound to it with AddData.
                    Grid grdActivityHistoryGrid = FindControl(m_SCHEDULEDEXPORTHISTORYGrid) as Grid;
                    if(grdActivityHistoryGrid != null)
                    {
                        returnResult += grdActivityHistoryGrid.AddData(dtReadingExportActivities, false);
                    }
                    else
                    {
                        returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                                    "Unable to find Grid Control named gdScheduledExportHistory in OnClickRerunHistoryTab().");
                    }
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                "Null object ReadingExportSchedule in Complist in OnClickRerunHistoryTab().");
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Runs when a history row is selected. The selected activity key scopes the shared route
        /// detail collection, which is then loaded, and the details grid state is refreshed. With
        /// no selected row the method returns Success and changes nothing.
        /// </summary>
        public Result onActivitySelectShowReadingExportRouteDetails()
        {
            Result returnResult = Result.Success;

            GridState grdHistoryGridState = GetControlValueContaining(m_SCHEDULEDEXPORTHISTORYGrid) as GridState;
            if(grdHistoryGridState != null)
            {
                if(grdHistoryGridState.SelectedRows.Count > NullDefault.IntDefault)
                {
                    Object objSelectedKey = grdHistoryGridState.SelectedKey;
                    if(objSelectedKey != null)
                    {
                        IReadingExportRouteDetailCollection objReadingExportRouteDetails = CompList.GetByID(m_READINGEXPORTROUTEDETAILS) as IReadingExportRouteDetailCollection;
                        if(objReadingExportRouteDetails != null)
                        {
                            // Setting ReadingExportActivity before Load restricts the collection
                            // to that activity's route details. The same CompList collection is
                            // reused, so each selection replaces the previous details.
                            objReadingExportRouteDetails.ReadingExportActivity = Converter.CastToInt(objSelectedKey);

                            returnResult += objReadingExportRouteDetails.Load();

                            if(returnResult.IsSuccess)
                            {
                                GridState grdReadingExportRouteDetailsGridState = GetControlValueContaining(
                                                                                m_READINGEXPORTROUTEDETAILSGrid) as GridState;
                                if(grdReadingExportRouteDetailsGridState != null)
                                {
                                    // The refresh runs only after the load succeeded, so the grid
                                    // never shows a half-loaded collection for the newly selected
                                    // activity.
                                    returnResult += grdReadingExportRouteDetailsGridState.Refresh(true);
                                }
                                else
                                {
                                    returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                                                "Unable to find GridState named gsReadingExportRouteDetails in onActivitySelectShowReadingExportRouteDetails().");
                                }
                            }
                        }
                        else
                        {
                            returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                        "Null object objReadingExportRouteDetails in Complist in onActivitySelectShowReadingExportRouteDetails().");
                        }
                    }
                    else
                    {
                        returnResult += new Result(this, AppletResultCodes.INVALIDKey, ResultSeverity.Error,
                                                    "InValid ReadingExportActivityKey in onActivitySelectShowReadingExportRouteDetails().");
                    }
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find GridState named gsScheduledExportHistory in onActivitySelectShowReadingExportRouteDetails().");
            }
            return returnResult;
        }

        public Result OnMeterCheckChanged()
        {
            Result returnResult = Result.Success;

            string strSourceId = VContext.SourceID;

            // The source control's value is unboxed straight to bool, so it must be a boxed
            // Boolean; a null or other type makes the cast throw.
            bool bIsChecked = (Boolean)GetControlValueContaining(strSourceId);

            // EndsWith lets the decorated client ID of each checkbox match the bare constant. The
            // service request checkbox drives two edit boxes, the before and after day counts, and
            // any other source ID leaves every box unchanged.
            if(strSourceId.EndsWith(m_EXCLUDEMETERSBILLEDCheckBox))
            {
                returnResult += SetEnableForMeterEditBoxes(bIsChecked, m_EXCLUDEBILLEDDAYSEditBox);
            }
            else if(strSourceId.EndsWith(m_EXCLUDEMETERSSERVICEREQUESTCheckBox))
            {
                returnResult += SetEnableForMeterEditBoxes(bIsChecked, m_EXCLUDESRBEFOREDAYSEditBox);
                if(returnResult.IsSuccess)
                {
                    returnResult += SetEnableForMeterEditBoxes(bIsChecked, m_EXCLUDESRAFTERDAYSEditBox);
                }
            }
            else if(strSourceId.EndsWith(m_EXCLUDEMETERSLASTREADINGCheckBox))
            {
                returnResult += SetEnableForMeterEditBoxes(bIsChecked, m_EXPORTLASTREADINGDAYSAGOEditBox);
            }
            return returnResult;
        }
        #endregion

        #region Screen Events

        /// <summary>
        /// Called when a user clicks on the Reschedule button.
        /// </summary>
        public Result OnRescheduleClick()
        {
            Result returnResult = Result.Success;

            IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
            if(objReadingExportSchedule != null)
            {
                DateTime dtEnteredRunTime = Convert.ToDateTime(GetControlValueContaining(m_SCHEDULEDATETIMEEditBox));

                // The comparison below uses the server clock from ServerApplication.GetDateNow,
                // not the browser's time.
                DateTime currDatetimeNow = ServerApplication.GetDateNow();

                bool bIsDateTimeValid = true;

                // An empty date entry means run now. A date earlier than now shows the invalid
                // date message and schedules nothing, while a time equal to or after now is
                // accepted. With now at 10:00, an entry of 09:59 is rejected and 10:00 passes.
                if(dtEnteredRunTime.Equals(NullDefault.DateTimeDefault))
                {
                    dtEnteredRunTime = currDatetimeNow;
                }
                else if(DateTime.Compare(dtEnteredRunTime, currDatetimeNow) == -1)
                {
                    bIsDateTimeValid = false;
                    returnResult += DisplayMessage(WaterMeterExportInfoviewerApplet.m_INVALIDSCHEDULEDATETIME, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
                }

                if(returnResult.IsSuccess)
                {
                    if(bIsDateTimeValid)
                    {
                        // The task is pointed at the chosen time first, then ScheduleReRun records
                        // the rerun. The window closes only if ScheduleReRun and everything before
                        // it succeeded.
                        SetReadingExportTimeSchedule(objReadingExportSchedule, dtEnteredRunTime);
                        returnResult += objReadingExportSchedule.ScheduleReRun();

                        if(returnResult.IsSuccess)
                        {
                            //Close the window.
                            returnResult += CloseWindow();
                        }
                    }
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "Null object ReadingexportSchedule in Complist in OnOKScheduleRerunRoutes().");
            }
            return returnResult;
        }

        /// <summary>
        /// Uses the same date checks as OnRescheduleClick. Before scheduling the rerun, it also
        /// marks the schedule as a rerun: a fresh copy is loaded by key, IsRerun is set and the
        /// copy is updated inside the REScheduleUpdate transaction.
        /// </summary>
        public Result OnRerunClick()
        {
            Result returnResult = Result.Success;

            IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
            if(objReadingExportSchedule != null)
            {
                DateTime dtEnteredRunTime = Convert.ToDateTime(GetControlValueContaining(m_SCHEDULEDATETIMEEditBox));

                DateTime currDatetimeNow = ServerApplication.GetDateNow();

                bool bIsDateTimeValid = true;

                if(dtEnteredRunTime.Equals(NullDefault.DateTimeDefault))
                {
                    dtEnteredRunTime = currDatetimeNow;
                }
                else if(DateTime.Compare(dtEnteredRunTime, currDatetimeNow) == -1)
                {
                    bIsDateTimeValid = false;
                    returnResult += DisplayMessage(WaterMeterExportInfoviewerApplet.m_INVALIDSCHEDULEDATETIME, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
                }

                if(returnResult.IsSuccess)
                {
                    if(bIsDateTimeValid)
                    {
                        SetReadingExportTimeSchedule(objReadingExportSchedule, dtEnteredRunTime);

                        // The update goes through a separate instance loaded by key, which leaves
                        // the CompList schedule object's own properties unchanged.
                        IReadingExportSchedule objNewReadingExportSchedule = NewComponent(m_READINGEXPORTSCHEDULEMoniker, CurrentUser) as IReadingExportSchedule;
                        if(objNewReadingExportSchedule != null)
                        {
                            objNewReadingExportSchedule.ReadingExportScheduleKey = objReadingExportSchedule.ReadingExportScheduleKey;
                            returnResult += objNewReadingExportSchedule.LoadByKey();

                            // LoadByKey's Result is added to returnResult, so the copy is updated
                            // only when the reload found the row.
                            if(returnResult.IsSuccess && !returnResult.IsNoDataFound)
                            {
                                // Update runs inside the named transaction. The transaction is
                                // committed when Update succeeds and rolled back when it fails.
                                objNewReadingExportSchedule.BeginTransaction("REScheduleUpdate");

                                objNewReadingExportSchedule.IsRerun = true;
                                returnResult += objNewReadingExportSchedule.Update();

                                if(returnResult.IsSuccess)
                                {
                                    objReadingExportSchedule.CommitTransaction("REScheduleUpdate");
                                }
                                else
                                {
                                    objReadingExportSchedule.RollBackTransaction("REScheduleUpdate");
                                }
                            }
                        }
                        else
                        {
                            returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                        "Could not create object of ReadingexportSchedule in OnOKScheduleRerunRoutes().");
                        }
                        // ScheduleReRun runs after the copy step whatever path that step took. Its
                        // result joins the same returnResult, so any earlier failure still keeps
                        // the window open.
                        returnResult += objReadingExportSchedule.ScheduleReRun();

                        if(returnResult.IsSuccess)
                        {
                            //Close the window.
                            returnResult += CloseWindow();
                        }
                    }
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "Null object ReadingexportSchedule in Complist in OnOKScheduleRerunRoutes().");
            }
            return returnResult;
        }

        /// <summary>
        /// Called when the user presses the Schedule button on the routes tab.
        /// </summary>
        public Result OnScheduleRun()
        {
            Result returnResult = Result.Success;

            // Schedules a first run from the routes grid. An empty grid shows the no-route
            // message, a failed page validation does nothing, and new rows for already scheduled
            // routes need a confirmation first. Otherwise ScheduleReadingExportRouteRun runs at
            // once.
            GridState grdRouteGridState = GetControlValueContaining(m_ROUTEGrid) as GridState;
            if(grdRouteGridState != null)
            {
                DataTable dtExportRoutes = grdRouteGridState.Data.ToTable();
                if(dtExportRoutes.Rows.Count > NullDefault.IntDefault)
                {
                    // ValidatePageControls comes from the base applet. When it returns false,
                    // nothing further happens and the Result stays Success.
                    if(ValidatePageControls())
                    {
                        // The flag starts as NullDefault.BoolDefault and nothing in this method
                        // changes it, so whether the next branch runs depends on that default.
                        bool bIsOutstandingExportRoutePresent = NullDefault.BoolDefault;

                        if(returnResult.IsSuccess && !bIsOutstandingExportRoutePresent)
                        {
                            //Newly added routes which are already scheduled need a confirmation.
                            DataRow[] drAlreadyScheduledRoutes = dtExportRoutes.Select("gcIsScheduled = True and gcMode = 'N' ");

                            // Rows added in this view (gcMode New) whose route is already
                            // scheduled for export need the overwrite confirmation. With none, the
                            // schedule is created straight away.
                            if(drAlreadyScheduledRoutes.Length > NullDefault.IntDefault)
                            {
                                string strSelectedRoutes = NullDefault.StringDefault;
                                foreach(DataRow drRoute in drAlreadyScheduledRoutes)
                                {
                                    // Route IDs are joined for the message. Routes R1 and R2 give
                                    // 'R1, R2, ', the last two characters are cut to 'R1, R2', and
                                    // the list is wrapped as '( R1, R2 )'. DisplayMessage then
                                    // puts it in front of the message text.
                                    strSelectedRoutes = strSelectedRoutes + drRoute["gcRouteId"].ToString() + ", ";
                                }

                                strSelectedRoutes = strSelectedRoutes.Substring(0, strSelectedRoutes.Length - 2);

                                strSelectedRoutes = "( " + strSelectedRoutes + " )";

                                // The Yes/No box calls back
                                // OnConfirmCreateAlreadyScheduledRouteSchedule, which checks
                                // outstanding routes before it schedules.
                                returnResult += DisplayMessage("OVERWRITTENConfirmation", "Create Reading Export Schedule", "OnConfirmCreateAlreadyScheduledRouteSchedule", strSelectedRoutes, NullDefault.StringDefault);
                            }
                            else
                            {
                                returnResult += ScheduleReadingExportRouteRun();
                            }
                        }
                    }
                }
                else
                {
                    returnResult += DisplayMessage(WaterMeterExportInfoviewerApplet.m_NOTSELECTEDEXPORTROUTE, "Water Meter Export Infoviewer", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error, "Grid State NOT FOUND in OnScheduleRun().");
            }
            return returnResult;
        }

        public Result OnConfirmScheduleRun(params Object[] p_objInput)
        {
            Result returnResult = Result.Success;
            // Only an answer whose string form is exactly Yes schedules the run. Any other answer,
            // a null array or an empty one leaves everything unchanged.
            if(p_objInput != null && p_objInput.Length > 0 && (Converter.CastToString(p_objInput[0])).Equals("Yes"))
            {
                returnResult += ScheduleReadingExportRouteRun();
            }
            return returnResult;
        }

        public Result OnDeleteRoute()
        {
            Result returnResult = Result.Success;

            // The deleted-route list is created and stored on first use. Later deletions add to
            // the ArrayList instance fetched from state, so the state holds every deletion made in
            // this view.
            ArrayList arrDeletedRoutes = null;
            Object objDeletedRoutes = GetStateValue(m_SVDeletedRoutes);

            if(objDeletedRoutes != null)
            {
                arrDeletedRoutes = (ArrayList)objDeletedRoutes;
            }
            else
            {
                arrDeletedRoutes = new ArrayList();
                this.SaveStateValue(m_SVDeletedRoutes, arrDeletedRoutes);
            }

            //Now get the grid and find out which row has been deleted.
            GridState grdRouteGridState = GetControlValueContaining(m_ROUTEGrid) as GridState;
            if(grdRouteGridState != null)
            {
                // Only the first deleted key is handled per call. The method does nothing if no
                // key was deleted or the grid has no data.
                if(grdRouteGridState.DeletedKeys.Count > 0 && grdRouteGridState.Data != null)
                {
                    DataTable dtExportRoutes = grdRouteGridState.Data.ToTable();
                    // The key is placed into a filter expression on the int column gcRouteKey, so
                    // it must be numeric for Select to parse it.
                    DataRow[] drDeletedRow = dtExportRoutes.Select("gcRouteKey = " + grdRouteGridState.DeletedKeys[0]);
                    if(drDeletedRow.Length > 0)
                    {
                        // Only Old rows, which exist in the saved schedule, are remembered for
                        // deletion. New rows were never saved, so they are simply dropped from the
                        // table.
                        if(Converter.CastToString(drDeletedRow[0]["gcMode"]).Equals(Converter.CastToString((char)ReadingExportRouteMode.Old)))
                        {
                            arrDeletedRoutes.Add(grdRouteGridState.DeletedKeys[0]);
                        }

                        dtExportRoutes.Rows.Remove(drDeletedRow[0]);
                        // The reduced table is written back to the grid state, so the removed row
                        // stays gone on later reads of the grid.
                        returnResult += grdRouteGridState.AddData(dtExportRoutes);
                    }
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "GridState NOT FOUND in OnDeleteRoute().");
            }
            return returnResult;
        }

        /// <summary>
        /// Called when the user asks to add a new reading export route to the grid of exportable routes.
        /// </summary>
        /// <returns>Result.Success if the work was successful; otherwise, Result.Failure
        /// On add new reading export route.
        /// </returns>
        public Result OnAddReadingExportRoute()
        {
            Result returnResult = Result.Success;

            // Keys of every route already in the grid are collected and passed to the route
            // picker.
            ArrayList arrExportedRouteKeys = new ArrayList();

            Object objGrdRoute = GetControlValueContaining(m_ROUTEGrid);
            if(objGrdRoute != null)
            {
                GridState gsGdRoute = objGrdRoute as GridState;
                if(gsGdRoute.Data != null)
                {
                    foreach(DataRow drRoute in gsGdRoute.Data.Table.Rows)
                    {
                        arrExportedRouteKeys.Add(drRoute["gcRouteKey"]);
                    }
                }

                // The picker receives, in this order: the Allow Outstanding checkbox value, the
                // grid's route keys, the schedule's next reading date, the ExportOutstandingRoutes
                // list, and the first saved route's time interval and unit.
                Object objIsAllowOutstanding = GetControlValueContaining(m_ALLOWOUTSTANDINGCheckBox);
                if(objIsAllowOutstanding != null)
                {
                    bool bIsAllowOutstanding = Converter.StringToBoolean(Converter.CastToString(objIsAllowOutstanding));

                    IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                    if(objReadingExportSchedule != null)
                    {
                        // The ExportOutstandingRoutes list exists only after LoadRoutesGrid has
                        // run. The picker therefore cannot open until the scheduled Routes tab has
                        // been rendered for this schedule; without it, a FAILEDOperation result is
                        // returned.
                        Object objArrExportOutStandingRouteKeys = GetStateValue(m_SVExportOutstandingRoutes);

                        if(objArrExportOutStandingRouteKeys != null)
                        {
                            ArrayList arrExportOutStandingRouteKeys = (ArrayList)objArrExportOutStandingRouteKeys;

                            int iRouteTimeInterval = NullDefault.IntDefault;
                            string strRouteTimeIntervalUnit = NullDefault.StringDefault;
                            // The interval comes from the schedule's first saved route. With no
                            // saved routes, the picker gets NullDefault.IntDefault and
                            // NullDefault.StringDefault.
                            if(objReadingExportSchedule.ReadingExportRoutes.Count > 0)
                            {
                                IReadingExportRoute objReadingExportRoute = objReadingExportSchedule.ReadingExportRoutes[0] as IReadingExportRoute;
                                iRouteTimeInterval = objReadingExportRoute.Route.TimeInterval;
                                // The unit enum is cast to char and then to a one-character
                                // string, the same form LoadRoutesGrid and the picker rows use.
                                strRouteTimeIntervalUnit = Converter.CastToString((char)objReadingExportRoute.Route.TimeIntervalUnit);
                            }

                            //Now call the export route window to select a route to add to the grid of scheduled exportable routes.
                            returnResult += CallChildApplet(m_ROUTESEARCHMoniker, new EventDelegate(OnCloseReadingExportRoute), bIsAllowOutstanding,
                                                            arrExportedRouteKeys, objReadingExportSchedule.NextReadingDate,
                                                            arrExportOutStandingRouteKeys, iRouteTimeInterval, strRouteTimeIntervalUnit);
                        }
                        else
                        {
                            returnResult = new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "ExportOutstanding state NOT FOUND in OnAddReadingExportRoute().");
                        }
                    }
                    else
                    {
                        returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object ReadingExportSchedule in CompList in OnAddReadingExportRoute().");
                    }
                }
                else
                {
                    returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control grdRoute NOT FOUND in OnAddReadingExportRoute().");
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control chkAllowOutStanding NOT FOUND in OnAddReadingExportRoute().");
            }
            return returnResult;
        }

        /// <summary>
        /// Called when the user closes the export route selection window.
        /// </summary>
        /// <param name="p_objParams">Array of size 1. 
        /// Represents the selected route key collection.
        /// </param>
        /// <returns>Returns Result.Success if the work was successful; otherwise, Result.Failure
        ///             use the UI.Web.Result for details of an error.
        /// </returns>
        public Result OnCloseReadingExportRoute(params Object[] p_objParams)
        {
            Result returnResult = Result.Success;
            try
            {
                // Handles the picker closing. Each row selected in the picker's grid state is
                // appended to the routes grid. A null or empty argument, or a first argument that
                // is not a GridState, makes this a no-op that returns Success. Any exception
                // becomes a FAILEDOperation result carrying its message.
                if(p_objParams != null && p_objParams.Length > NullDefault.IntDefault && p_objParams[0] is GridState)
                {
                    GridState gdRoutesGridState = p_objParams[0] as GridState;
                    Object objGdRoute = GetControlValueContaining(m_ROUTEGrid);
                    if(objGdRoute != null)
                    {
                        GridState gdReadingExportRouteExportGridState = objGdRoute as GridState;
                        if(gdReadingExportRouteExportGridState.Data != null)
                        {
                            DataTable dtReadingExportRoutes = gdReadingExportRouteExportGridState.Data.ToTable();

                            IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                            if(objReadingExportSchedule != null)
                            {
                                IReadingExportRouteCollection objReadingExportRoutes = NewComponent(m_READINGEXPORTROUTESMoniker, CurrentUser) as IReadingExportRouteCollection;
                                if(objReadingExportRoutes != null)
                                {
                                    ArrayList arrDeletedRoutes = null;
                                    Object objDeletedRoutes = GetStateValue(m_SVDeletedRoutes);
                                    if(objDeletedRoutes != null)
                                    {
                                        arrDeletedRoutes = (ArrayList)objDeletedRoutes;
                                    }

                                    int iRouteKey = NullDefault.IntDefault;

                                    // Picker cells are read by position: 0 route key, 1 route ID,
                                    // 2 description, 3 cycle code, 4 next reading date, 5 time
                                    // interval, 6 time interval unit and 7 outstanding flag. The
                                    // picker grid must keep that column order.
                                    foreach(GridState.GridRow grRouteRecord in gdRoutesGridState.SelectedRows)
                                    {
                                        DataRow drReadingExportRoutesNewRow = dtReadingExportRoutes.NewRow();

                                        iRouteKey = Converter.CastToInt(grRouteRecord.Cells[0].Value);

                                        drReadingExportRoutesNewRow["gcRouteKey"] = iRouteKey;
                                        drReadingExportRoutesNewRow["gcRouteCycleCode"] = Converter.CastToString(grRouteRecord.Cells[3].Value);
                                        drReadingExportRoutesNewRow["gcRouteId"] = Converter.CastToString(grRouteRecord.Cells[1].Value);
                                        drReadingExportRoutesNewRow["gcRouteDescription"] = Converter.CastToString(grRouteRecord.Cells[2].Value);

                                        DateTime dtNextReadingDate = NullDefault.DateTimeDefault;
                                        // A null next reading date cell is stored as
                                        // NullDefault.DateTimeDefault rather than left unset.
                                        if(grRouteRecord.Cells[4].Value != null)
                                        {
                                            dtNextReadingDate = Convert.ToDateTime(grRouteRecord.Cells[4].Value);
                                        }
                                        drReadingExportRoutesNewRow["gcNextReadingDate"] = dtNextReadingDate;

                                        drReadingExportRoutesNewRow["gcTimeInterval"] = Converter.CastToInt(grRouteRecord.Cells[5].Value);
                                        drReadingExportRoutesNewRow["gcTimeIntervalUnit"] = Converter.CastToString(grRouteRecord.Cells[6].Value);

                                        string strFrequency;
                                        GetFrequency(Converter.CastToInt(grRouteRecord.Cells[5].Value),
                                                        Converter.CastToString(grRouteRecord.Cells[6].Value), out strFrequency);
                                        drReadingExportRoutesNewRow["gcFrequency"] = strFrequency;
                                        // Every added route takes the export date of the schedule
                                        // being viewed, matching what LoadRoutesGrid puts in saved
                                        // rows.
                                        drReadingExportRoutesNewRow["gcExportDate"] = objReadingExportSchedule.ExportDate;
                                        drReadingExportRoutesNewRow["gcIsOutStanding"] = Converter.StringToBoolean(Converter.CastToString(grRouteRecord.Cells[7].Value));

                                        // The route is loaded by key to learn whether it is
                                        // already scheduled for export. OnScheduleRun uses that
                                        // gcIsScheduled flag to decide whether to ask for the
                                        // overwrite confirmation.
                                        IRoute objRoute = ServerApplication.NewComponent(m_ROUTEMoniker, CurrentUser) as IRoute;
                                        if(objRoute != null)
                                        {
                                            objRoute.RouteKey = Converter.CastToInt(grRouteRecord.Cells[0].Value);

                                            returnResult += objRoute.LoadByKey();
                                            if(returnResult.IsSuccess)
                                            {
                                                drReadingExportRoutesNewRow["gcIsScheduled"] = objRoute.IsScheduledForExport;
                                            }

                                            drReadingExportRoutesNewRow["gcIsOverWritten"] = false;
                                        }

                                        returnResult += objReadingExportRoutes.Clear();

                                        // New rows default to New mode. A key found in the deleted
                                        // list was part of the saved schedule, so re-adding it
                                        // restores Old mode and takes its outstanding and
                                        // overwritten flags from the saved route. The key is also
                                        // dropped from the deleted list so it is not passed to
                                        // ScheduleRun as a deletion.
                                        drReadingExportRoutesNewRow["gcMode"] = Converter.CastToString((char)ReadingExportRouteMode.New);

                                        if(arrDeletedRoutes != null && arrDeletedRoutes.Count > NullDefault.IntDefault && arrDeletedRoutes.Contains(iRouteKey))
                                        {
                                            drReadingExportRoutesNewRow["gcMode"] = Converter.CastToString((char)ReadingExportRouteMode.Old);

                                            bool bReadingExportRouteOutstanding;
                                            bool bReadingExportRouteOverWritten;
                                            returnResult += GetReadingExportRouteOutstanding(iRouteKey, out bReadingExportRouteOutstanding, out bReadingExportRouteOverWritten);
                                            drReadingExportRoutesNewRow["gcIsOutStanding"] = bReadingExportRouteOutstanding;
                                            drReadingExportRoutesNewRow["gcIsOverWritten"] = bReadingExportRouteOverWritten;

                                            if(returnResult.IsSuccess)
                                            {
                                                arrDeletedRoutes.Remove(Converter.CastToInt(grRouteRecord.Cells[0].Value));
                                            }
                                        }

                                        dtReadingExportRoutes.Rows.Add(drReadingExportRoutesNewRow);
                                        // AcceptChanges commits the added row, and the table goes
                                        // back to the grid state after every row. Routes picked
                                        // before a failing row therefore stay in the grid.
                                        dtReadingExportRoutes.AcceptChanges();
                                        gdReadingExportRouteExportGridState.AddData(dtReadingExportRoutes);
                                    }
                                }
                                else
                                {
                                    returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportRoutes component is NULL in OnCloseReadingExportRoute().");
                                }
                            }
                            else
                            {
                                returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "ReadingExportSchedule component is NULL in OnCloseReadingExportRoute().");
                            }
                        }
                        else
                        {
                            returnResult = new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "ReadingExportRoutes Grid Data NOT FOUND in OnCloseReadingExportRoute().");
                        }
                    }
                    else
                    {
                        returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control grdRoute NOT FOUND in OnCloseReadingExportRoute().");
                    }
                }
            }
            catch(Exception exp)
            {
                returnResult = new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, exp.Message);
            }
            return returnResult;
        }

        /// <summary>
        /// Unchecking Allow Outstanding clears the schedule's flag and removes every outstanding
        /// row from the grid. Checking it only sets the flag.
        /// </summary>
        public Result OnChangeAllowOutStanding()
        {
            Result returnResult = Result.Success;

            Object objAllowOutStanding = GetControlValueContaining(m_ALLOWOUTSTANDINGCheckBox);
            if(objAllowOutStanding != null)
            {
                bool bAllowOutStanding = Converter.StringToBoolean(Converter.CastToString(objAllowOutStanding));

                // Only the in-memory IsAllowOutstandingRoutes of the CompList schedule is changed
                // here.
                returnResult = SetExportOptionsAllowOutstanding(bAllowOutStanding);

                if(returnResult.IsSuccess)
                {
                    if(!bAllowOutStanding)
                    {
                        GridState gdReadingExportRouteGridState = GetControlValueContaining(m_ROUTEGrid) as GridState;
                        if(gdReadingExportRouteGridState != null)
                        {
                            DataTable dtReadingExportRoutes = gdReadingExportRouteGridState.Data.ToTable();
                            if(dtReadingExportRoutes.Rows.Count > 0)
                            {
                                DataRow[] drOutStandingRow = dtReadingExportRoutes.Select("gcIsOutStanding = True");
                                if(drOutStandingRow.Length > NullDefault.IntDefault)
                                {
                                    ArrayList arrDeletedRoutes = null;
                                    Object objDeletedRoutes = GetStateValue(m_SVDeletedRoutes);
                                    if(objDeletedRoutes != null)
                                    {
                                        arrDeletedRoutes = (ArrayList)objDeletedRoutes;
                                    }
                                    else
                                    {
                                        arrDeletedRoutes = new ArrayList();
                                        this.SaveStateValue(m_SVDeletedRoutes, arrDeletedRoutes);
                                    }

                                    // Old outstanding rows go into the deleted-route list, as in
                                    // OnDeleteRoute, so they reach ScheduleRun with the other
                                    // deletions. New ones are just dropped.
                                    foreach(DataRow drOutStandingRoute in drOutStandingRow)
                                    {
                                        if(Converter.CastToString(drOutStandingRoute["gcMode"]).Equals(Converter.CastToString((char)ReadingExportRouteMode.Old)))
                                        {
                                            arrDeletedRoutes.Add(drOutStandingRoute["gcRouteKey"]);
                                        }

                                        // Rows are removed from the table while the loop walks the
                                        // separate array returned by Select, so the removals do
                                        // not disturb the iteration.
                                        dtReadingExportRoutes.Rows.Remove(drOutStandingRoute);
                                    }
                                    dtReadingExportRoutes.AcceptChanges();
                                    gdReadingExportRouteGridState.AddData(dtReadingExportRoutes);
                                }
                            }
                        }
                        else
                        {
                            returnResult += new Result(this, AppletResultCodes.NULLGridState, ResultSeverity.Error, "Grid State NOT FOUND in OnChangeAllowOutStanding().");
                        }
                    }
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control grdRoute NOT FOUND in OnChangeAllowOutStanding().");
            }
            return returnResult;
        }

        public Result OnClickShowLatestActivityRouteBasedExportedMetersDetail()
        {
            Result returnResult = Result.Success;
            // The six meter detail handlers differ only in meter status and source. The sources
            // are the latest-activity routes grid, the selected history activity, or the route
            // details grid of that activity.
            returnResult += SelectRerunRouteDetailKeyForMetersDetail(WaterMeterExportEnums.MeterStatus.Exported, m_LATESTACTIVITYROUTESGrid);
            return returnResult;
        }

        public Result OnClickShowLatestActivityRouteBasedExceptionMetersDetail()
        {
            Result returnResult = Result.Success;
            returnResult += SelectRerunRouteDetailKeyForMetersDetail(WaterMeterExportEnums.MeterStatus.Exception, m_LATESTACTIVITYROUTESGrid);
            return returnResult;
        }

        public Result OnClickShowActivityBasedExportedMetersDetail()
        {
            Result returnResult = Result.Success;
            // Activity-based: the key is the activity key of the selected history row, and the
            // pop-up is told it is for a whole activity.
            returnResult += SelectRerunActivityKeyForMetersDetail(WaterMeterExportEnums.MeterStatus.Exported);
            return returnResult;
        }

        public Result OnClickShowActivityBasedExceptionMetersDetail()
        {
            Result returnResult = Result.Success;
            returnResult += SelectRerunActivityKeyForMetersDetail(WaterMeterExportEnums.MeterStatus.Exception);
            return returnResult;
        }

        public Result OnClickShowRouteBasedExportedMetersDetail()
        {
            Result returnResult = Result.Success;
            // Route-based: the key is the route detail key of the selected row in the details grid
            // filled by onActivitySelectShowReadingExportRouteDetails.
            returnResult += SelectRerunRouteDetailKeyForMetersDetail(WaterMeterExportEnums.MeterStatus.Exported, m_READINGEXPORTROUTEDETAILSGrid);
            return returnResult;
        }

        public Result OnClickShowRouteBasedExceptionMetersDetail()
        {
            Result returnResult = Result.Success;
            returnResult += SelectRerunRouteDetailKeyForMetersDetail(WaterMeterExportEnums.MeterStatus.Exception, m_READINGEXPORTROUTEDETAILSGrid);
            return returnResult;
        }

        /// <summary>
        /// Called when the user selects to deleted the export schedule.
        /// Calls the on delete export schedule confirm method.
        /// </summary>
        public Result OnDeleteExportSchedule()
        {
            Result returnResult = Result.Success;
            // Only asks for confirmation. The delete happens in OnConfirmDeleteExportSchedule when
            // the user answers Yes.
            returnResult += DisplayMessage(WaterMeterExportInfoviewerApplet.m_DELETESCHEDULE, "Water Meter Export Infoviewer", "OnConfirmDeleteExportSchedule", NullDefault.StringDefault, NullDefault.StringDefault);
            return returnResult;
        }

        /// <summary>
        /// Called when the user selects an option from the confirmation of delete export schedule.
        /// </summary>
        /// <param name="p_objInput">Eqauls to Yes if the confirmation is OK to delete the export schedule.</param>
        public Result OnConfirmDeleteExportSchedule(params Object[] p_objInput)
        {
            Result returnResult = Result.Success;
            if(p_objInput != null && p_objInput.Length > 0 && (Converter.CastToString(p_objInput[0])).Equals("Yes"))
            {
                IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                if(objReadingExportSchedule != null)
                {
                    // DeleteSchedule runs on the loaded CompList schedule. The window closes only
                    // after it succeeds, and the close's own Result is not added.
                    returnResult += objReadingExportSchedule.DeleteSchedule();
                    if(returnResult.IsSuccess)
                    {
                        this.CloseWindow();
                    }
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                "Null object ReadingExportSchedule in CompList in OnConfirmDeleteExportSchedule().");
                }
            }
            return returnResult;
        }

        public Result OnClickExportDirectoryPath()
        {
            Result returnResult = Result.Success;
            // The directory picker opens with the current value of ebExportDirectoryPath and
            // reports back through OnCloseExportDirectoryPath.
            returnResult +=
                 CallChildApplet(m_EXPORTDIRECTORYSEARCHMoniker, new EventDelegate(OnCloseExportDirectoryPath),
                     GetControlValueContaining("ebExportDirectoryPath"));
            return returnResult;
        }

        public Result OnCloseExportDirectoryPath(params Object[] p_objFileInfo)
        {
            Result returnResult = Result.Success;
            // A null or empty reply leaves the path box unchanged. Otherwise the first element, as
            // a string, becomes the new path.
            if(p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault)
            {
                returnResult += SetControlValueContaining("ebExportDirectoryPath", Converter.CastToString(p_objFileInfo[0]));
            }
            return returnResult;
        }
        #endregion

        #endregion Public Methods

        #region Private Methods

        #region Methods which are used by other methods.

        /// <summary>
        /// Method to get the no of meters of a reading export activity.
        /// </summary>
        private int GetNoOfMeters(WaterMeterExportEnums.MeterStatus p_eMeterStatus, IReadingExportActivity p_objReadingExportActivity)
        {
            // Sums the chosen meter count over the activity's route details; two details with 10
            // and 5 exported meters give 15. Null details give NullDefault.IntDefault, and a
            // status other than Exported or Exception adds nothing.
            int iNoOfMeters = NullDefault.IntDefault;
            if(p_objReadingExportActivity.ReadingExportRouteDetails != null)
            {
                foreach(IReadingExportRouteDetail objReadingExportRouteDetail in p_objReadingExportActivity.ReadingExportRouteDetails)
                {
                    if(p_eMeterStatus.Equals(WaterMeterExportEnums.MeterStatus.Exported))
                    {
                        iNoOfMeters = iNoOfMeters + objReadingExportRouteDetail.ExportedMeters;
                    }
                    else if(p_eMeterStatus.Equals(WaterMeterExportEnums.MeterStatus.Exception))
                    {
                        iNoOfMeters = iNoOfMeters + objReadingExportRouteDetail.ExceptionMeters;
                    }
                }
            }
            return iNoOfMeters;
        }

        /// <summary>
        /// Method which sets the time schedule on a readingexportSchedule object.
        /// </summary>
        private void SetReadingExportTimeSchedule(IReadingExportSchedule exportSchedule, DateTime scheduledDate)
        {
            // The schedule's task is asked to run at the given time for this schedule key. The
            // Result is checked with Assert instead of being returned, so the callers'
            // returnResult never includes it.
            exportSchedule.Schedule.Task.ScheduleToRun(scheduledDate, exportSchedule.ReadingExportScheduleKey, exportSchedule.Schedule).Assert();
        }

        private Result SelectRerunActivityKeyForMetersDetail(WaterMeterExportEnums.MeterStatus p_eMeterStatus)
        {
            Result returnResult = Result.Success;
            GridState gsScheduledExportHistory = GetControlValueContaining(m_SCHEDULEDEXPORTHISTORYGrid) as GridState;
            if(gsScheduledExportHistory != null)
            {
                if(gsScheduledExportHistory.SelectedRows.Count > NullDefault.IntDefault)
                {
                    // Only the first selected row is used. With no selection, the method returns
                    // Success and opens nothing.
                    GridState.GridRow grSelectedRow = gsScheduledExportHistory.SelectedRows[0];
                    if(grSelectedRow != null)
                    {
                        // The key from the gcReadingExportActivityKey cell is sent with
                        // MeterDetailFor.Activity, so the pop-up receives an activity key together
                        // with that marker.
                        returnResult += RenderExportedAndExceptionMetersDetail(grSelectedRow.Cells["gcReadingExportActivityKey"].Value, p_eMeterStatus,
                                                                                    WaterMeterExportEnums.MeterDetailFor.Activity);
                    }
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find Grid control named gsScheduledExportHistory in SelectRerunActivityKeyForMetersDetail().");
            }
            return returnResult;
        }

        /// <summary>
        /// The grid ID parameter lets one method serve both the latest-activity routes grid and the
        /// route details grid. Both must expose gcReadingExportRouteDetailKey, which is sent with
        /// MeterDetailFor.Route.
        /// </summary>
        private Result SelectRerunRouteDetailKeyForMetersDetail(WaterMeterExportEnums.MeterStatus p_eMeterStatus, string p_sGridID)
        {
            Result returnResult = Result.Success;
            GridState gsRouteDetails = GetControlValueContaining(p_sGridID) as GridState;
            if(gsRouteDetails != null)
            {
                if(gsRouteDetails.SelectedRows.Count > NullDefault.IntDefault)
                {
                    GridState.GridRow grSelectedRow = gsRouteDetails.SelectedRows[0];
                    if(grSelectedRow != null)
                    {
                        returnResult += RenderExportedAndExceptionMetersDetail(grSelectedRow.Cells["gcReadingExportRouteDetailKey"].Value, p_eMeterStatus,
                                                                                    WaterMeterExportEnums.MeterDetailFor.Route);
                    }
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find Grid control named " + p_sGridID + " in SelectRerunRouteDetailKeyForMetersDetail().");
            }
            return returnResult;
        }
        #endregion

        #region Screen Methods

        private Result RenderExportedAndExceptionMetersDetail(Object p_objKey, WaterMeterExportEnums.MeterStatus p_eMeterStatus, WaterMeterExportEnums.MeterDetailFor
                                                                                p_eMeterDetailsFor)
        {
            Result returnResult = Result.Success;

            // Opens the meter details pop-up with the key, the meter status and whether the key
            // belongs to an activity or a route detail. No close callback is given, so nothing
            // here runs when the pop-up closes.
            returnResult += CallChildApplet(m_WATERMETEREXPORTINFOVIEWERMETERDETAILSAPPLETMoniker, null, p_objKey, p_eMeterStatus, p_eMeterDetailsFor);

            return returnResult;
        }

        /// <returns>Result.Success if the work was successful.</returns>
        private Result LoadReadingExportSchedule()
        {
            Result returnResult = Result.Success;

            // Reads the key saved by InitView or the navigation handlers. A missing key, or one of
            // 1 or less, is skipped and returns Success without loading. Otherwise the CompList
            // schedule is loaded by that key, and a failure adds a FAILEDLoad result.
            Object objReadingExportScheduleKey = GetStateValue(m_SVReadingExportScheduleKey);
            if(objReadingExportScheduleKey != null)
            {
                int iReadingExportScheduleKey = Converter.CastToInt(objReadingExportScheduleKey);
                if(iReadingExportScheduleKey > 1)
                {
                    IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                    if(objReadingExportSchedule != null)
                    {
                        objReadingExportSchedule.ReadingExportScheduleKey = iReadingExportScheduleKey;
                        returnResult += objReadingExportSchedule.LoadByKey();

                        if(!returnResult.IsSuccess)
                        {
                            returnResult += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, "Unable to load ReadingExportSchedule record in LoadReadingExportSchedule().");
                        }
                    }
                    else
                    {
                        returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object ReadingExportSchedule in CompList in LoadReadingExportSchedule().");
                    }
                }
            }
            return returnResult;
        }

        private Result RenderExportOptionsTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            // With a key, the options control goes into the tab page named by that key within the
            // event's source pane. Without one, it goes into the default cycle export pane and
            // export options page.
            if(p_objKeys.Length > 0)
            {
                returnResult += FillTab(VContext.SourceID,
                                        Converter.CastToString(p_objKeys[0]), this.PagePath + "/" + m_EXPORTOPTIONSPage);
            }
            else
            {
                returnResult += FillTab(m_CYCLEMETEREXPORTTabPane,
                                          m_EXPORTOPTIONSTabPage, this.PagePath + "/" + m_EXPORTOPTIONSPage);
            }

            if(returnResult.IsSuccess)
            {
                // The drop-downs are filled from the setup's config items before the controls are
                // enabled or disabled.
                returnResult += SetExportOptions();
            }

            /*Disable all the controls if history of route export is available.*/
            if(returnResult.IsSuccess)
            {
                IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                if(objReadingExportSchedule != null)
                {
                    // Once the schedule has any export activity, every input in the options group
                    // area is disabled. Before the first run, the inputs are instead enabled
                    // according to the setup's flags.
                    if(objReadingExportSchedule.ReadingExportActivities.Count > NullDefault.IntDefault)
                    {
                        GroupArea gaExportOptions = FindControl(m_EXPORTOPTIONSGroupArea) as GroupArea;
                        returnResult += DisableExportOptionsTabControls(gaExportOptions, false);

                    }
                    else
                    {
                        returnResult += EnableExportOptionsControls();
                    }
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                "Null object ReadingExportSchedule in CompList in RenderRerunRoutesTab()");
                }
            }
            return returnResult;
        }

        private Result RenderRoutesTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
            if(objReadingExportSchedule != null)
            {
                // A schedule with activities gets the rerun view with the run summary. One without
                // activities gets the editable scheduled routes tab, whose grid is filled from the
                // saved routes and the export date.
                if(objReadingExportSchedule.ReadingExportActivities.Count > NullDefault.IntDefault)
                {
                    returnResult += RenderRerunRoutesTab(p_objKeys);
                }
                else
                {
                    returnResult += RenderScheduledRoutesTab(p_objKeys);

                    if(returnResult.IsSuccess)
                    {
                        returnResult += LoadRoutesGrid(objReadingExportSchedule.ReadingExportRoutes, objReadingExportSchedule.ExportDate);
                    }
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                            "Null object ReadingExportSchedule in CompList in RenderRoutesTab().");
            }
            return returnResult;
        }

        private Result RenderScheduledRoutesTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            if(p_objKeys.Length > 0)
            {
                returnResult += FillTab(VContext.SourceID,
                                        Converter.CastToString(p_objKeys[0]), this.PagePath + "/" + m_EXPORTROUTESPage);
            }
            else
            {
                returnResult += FillTab(m_CYCLEMETEREXPORTTabPane,
                                          m_ROUTESTabPage, this.PagePath + "/" + m_EXPORTROUTESPage);
            }

            //After loading say based on schedule or not,
            //Check whether outstanding routes can be processed.
            if(returnResult.IsSuccess)
            {
                // Runs after the tab is filled, so the Allow Outstanding checkbox it targets
                // exists on the page.
                returnResult += EnableAllowOutstandingControl();
            }

            return returnResult;
        }

        private Result RenderRerunRoutesTab(params Object[] p_objKeys)
        {
            Result returnResult = Result.Success;
            // With a key, the rerun control goes into the named page of the source pane; without
            // one, it goes into the default routes page.
            if(p_objKeys.Length > 0)
            {
                returnResult += FillTab(VContext.SourceID, Converter.CastToString(p_objKeys[0]), PagePath + "/" + m_EXPORTRERUNROUTESPage);
            }
            else
            {
                returnResult += FillTab(m_CYCLEMETEREXPORTTabPane,
                                        m_ROUTESTabPage, PagePath + "/" + m_EXPORTRERUNROUTESPage);
            }

            if(returnResult.IsSuccess)
            {
                IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                if(objReadingExportSchedule != null)
                {
                    //Fill the Rerun summary for this schedule.
                    returnResult += RenderRerunScheduleSummary(objReadingExportSchedule);
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                "Null object ReadingExportSchedule in CompList in RenderRerunRoutesTab()");
                }

                // The Rerun History tab is created only when the schedule's run number is above
                // NullDefault.IntDefault. It is added each time this method runs, and clicking it
                // calls OnClickRerunHistoryTab.
                if(returnResult.IsSuccess && objReadingExportSchedule.RunNumber > NullDefault.IntDefault)
                {
                    TabPane tabPaneRerun = FindControl(m_RERUNROUTESTabPane) as TabPane;
                    if(tabPaneRerun != null)
                    {
                        TabPage newTabPageReRunHistory = CreateTabPage("tbpReRunHistory", "Rerun History", "OnClickRerunHistoryTab");
                        tabPaneRerun.Pages.Add(newTabPageReRunHistory);
                    }
                    else
                    {
                        returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                                    "Unable to find TabPane control named tpRerunRoutes in RenderRerunRoutesTab()");
                    }
                }
            }
            return returnResult;
        }

        private Result DisableExportOptionsTabControls(GroupArea gaExportOptions, bool p_bIsEnabled)
        {
            Result returnResult = Result.Success;
            if(gaExportOptions != null)
            {
                try
                {
                    // Walks the group area's children. Nested group areas are walked recursively,
                    // and all other children go to DisableInnerControls. An exception during the
                    // walk becomes a FAILEDOperation result with its message.
                    IEnumerator ieControls = gaExportOptions.Controls.GetEnumerator();

                    while(ieControls.MoveNext())
                    {
                        if(ieControls.Current is GroupArea)
                        {
                            GroupArea ctrl = ieControls.Current as GroupArea;
                            returnResult += DisableExportOptionsTabControls(ctrl, p_bIsEnabled);
                        }
                        else
                        {
                            returnResult += DisableInnerControls(ieControls, p_bIsEnabled);
                        }
                    }
                }
                catch(Exception exp)
                {
                    returnResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error,
                                                    exp.Message + " in DisableExportOptionsTabControls().");
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find GroupArea control named " + m_EXPORTOPTIONSGroupArea + " in DisableExportOptionsTabControls().");
            }
            return returnResult;
        }

        private Result DisableInnerControls(IEnumerator p_ieControls, bool p_bIsEnabled)
        {
            Result returnResult = Result.Success;
            // Edit boxes, drop-downs, checkboxes and radio buttons each get a client command
            // setting enabled to false. Other control types are left as they are.
            if(p_ieControls.Current is EditBox)
            {
                EditBox ctrl = p_ieControls.Current as EditBox;

                if(ctrl != null)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(ctrl.ClientID, "enabled", false));
                }
            }
            else if(p_ieControls.Current is DropDownBox)
            {
                DropDownBox ctrl = p_ieControls.Current as DropDownBox;

                if(ctrl != null)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(ctrl.ClientID, "enabled", false));
                }
            }
            else if(p_ieControls.Current is CheckBox)
            {
                CheckBox ctrl = p_ieControls.Current as CheckBox;

                if(ctrl != null)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(ctrl.ClientID, "enabled", false));
                }
            }
            else if(p_ieControls.Current is RadioButton)
            {
                RadioButton ctrl = p_ieControls.Current as RadioButton;

                if(ctrl != null)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(ctrl.ClientID, "enabled", false));
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Method to check/uncheck the Allow Outstanding chekboc on export options tab
        /// </summary>
        /// <returns>Returns a Result object.  Check the Result.IsSuccess property to ensure success.
        /// If there was a failure, use the UI.Web.Result for details of the error.</returns>
        private Result EnableAllowOutstandingControl()
        {
            Result returnResult = Result.Success;
            IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
            if(objReadingExportSetup != null)
            {
                // When the setup allows outstanding routes, the checkbox is enabled and then set
                // checked to match the schedule's own IsAllowOutstandingRoutes. When it does not,
                // no command is queued.
                if(objReadingExportSetup.IsAllowOutstandingRoutes)
                {
                    //Enable appropriate condition.
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ALLOWOUTSTANDINGCheckBox), "enabled", true));

                    if(returnResult.IsSuccess)
                    {
                        IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                        if(objReadingExportSchedule != null)
                        {
                            returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_ALLOWOUTSTANDINGCheckBox), "checked", objReadingExportSchedule.IsAllowOutstandingRoutes));
                        }
                        else
                        {
                            returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                        "ReadingExportSchedule component is NULL in EnableAllowOutstandingControl().");
                        }
                    }
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "ReadingExportSetup is NULL in CompList in EnableAllowOutstandingControl().");
            }
            return returnResult;
        }

        private Result LoadRoutesGrid(IReadingExportRouteCollection p_objReadingExportRoutes, DateTime p_dtExportDate)
        {
            Result returnResult = Result.Success;
            DataTable dtReadingExportRoute = new DataTable();
            ArrayList arrReadingExportRouteKey = new ArrayList();

            // The columns match the IDs used by the routes grid, OnCloseReadingExportRoute and
            // ScheduleReadingExportRouteRun. ScheduleReadingExportRouteRun removes five of them by
            // name, so those names must exist here.
            dtReadingExportRoute.Columns.Add(new DataColumn("gcRouteKey", typeof(int)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcRouteCycleCode", typeof(string)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcRouteId", typeof(string)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcRouteDescription", typeof(string)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcNextReadingDate", typeof(DateTime)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcTimeInterval", typeof(int)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcTimeIntervalUnit", typeof(string)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcFrequency", typeof(string)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcExportDate", typeof(DateTime)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcIsScheduled", typeof(bool)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcIsOutStanding", typeof(bool)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcIsOverWritten", typeof(bool)));
            dtReadingExportRoute.Columns.Add(new DataColumn("gcMode", typeof(string)));

            foreach(IReadingExportRoute objReadingExportRoute in p_objReadingExportRoutes)
            {
                DataRow datRow = dtReadingExportRoute.NewRow();
                datRow["gcRouteKey"] = objReadingExportRoute.Route.RouteKey;
                datRow["gcRouteCycleCode"] = objReadingExportRoute.Route.ReadingCycle;
                datRow["gcRouteId"] = objReadingExportRoute.Route.RouteId;
                datRow["gcRouteDescription"] = objReadingExportRoute.Route.Description;
                datRow["gcNextReadingDate"] = objReadingExportRoute.Route.NextScheduledDateTime;
                datRow["gcTimeInterval"] = objReadingExportRoute.Route.TimeInterval;
                datRow["gcTimeIntervalUnit"] = objReadingExportRoute.Route.TimeIntervalUnit;

                string sFrequency = NullDefault.StringDefault;
                GetFrequency(objReadingExportRoute.Route.TimeInterval, Converter.CastToString(objReadingExportRoute.Route.TimeIntervalUnit), out sFrequency);

                datRow["gcFrequency"] = sFrequency;
                datRow["gcExportDate"] = p_dtExportDate;
                datRow["gcIsScheduled"] = objReadingExportRoute.Route.IsScheduledForExport;
                datRow["gcIsOutStanding"] = objReadingExportRoute.IsExportOutstanding;
                datRow["gcIsOverWritten"] = objReadingExportRoute.HaveBeenOverWrittenFlag;
                // Rows loaded from the saved schedule are marked Old, so deleting them later puts
                // their keys in the deleted-route list.
                datRow["gcMode"] = Converter.CastToString((char)ReadingExportRouteMode.Old);

                dtReadingExportRoute.Rows.Add(datRow);
                // Only routes not flagged export outstanding go into the ExportOutstandingRoutes
                // state list; three saved routes with one outstanding leave two keys. The list is
                // replaced on each call.
                if(!objReadingExportRoute.IsExportOutstanding)
                {
                    arrReadingExportRouteKey.Add(objReadingExportRoute.Route.RouteKey);
                }
            }

            this.SaveStateValue(m_SVExportOutstandingRoutes, arrReadingExportRouteKey);

            Grid gdExportedRoutes = FindControl(m_ROUTEGrid) as Grid;
            if(gdExportedRoutes != null)
            {
                gdExportedRoutes.AddData(dtReadingExportRoute);
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control grdRoute NOT FOUND in LoadRoutesGrid().");
            }
            return returnResult;
        }

        private Result ScheduleReadingExportRouteRun()
        {
            Result returnResult = Result.Success;
            GridState gsGdRoute = GetControlValueContaining(m_ROUTEGrid) as GridState;

            if(gsGdRoute != null)
            {
                // The grid data is copied and the display-only columns are removed. Key, ID, date,
                // flag and mode columns are left for ScheduleRun.
                DataTable dtScheduledRoutes = gsGdRoute.Data.ToTable();
                dtScheduledRoutes.Columns.Remove("gcRouteDescription");
                dtScheduledRoutes.Columns.Remove("gcRouteCycleCode");
                dtScheduledRoutes.Columns.Remove("gcTimeInterval");
                dtScheduledRoutes.Columns.Remove("gcTimeIntervalUnit");
                dtScheduledRoutes.Columns.Remove("gcFrequency");

                IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                if(objReadingExportSchedule != null)
                {
                    //Append request path delimiter at the end of export directory path
                    //(if not appended already).
                    string sPath = objReadingExportSchedule.ExportDirectoryPath;
                    // A trailing separator is added when neither a backslash nor a slash ends the
                    // path: a path ending in Exports becomes Exports\, while one ending in / is
                    // kept. The result is written back to the schedule before ScheduleRun.
                    if(!sPath.EndsWith("\\") && !sPath.EndsWith("/"))
                    {
                        sPath = sPath + @"\";
                        objReadingExportSchedule.ExportDirectoryPath = sPath;
                    }

                    ArrayList arrDeletedRoutes = null;
                    Object objDeletedRoutes = GetStateValue(m_SVDeletedRoutes);
                    if(objDeletedRoutes != null)
                    {
                        arrDeletedRoutes = (ArrayList)objDeletedRoutes;
                    }

                    if(returnResult.IsSuccess)
                    {
                        // ScheduleRun needs an existing task record. When the task is a null
                        // record, the method returns a Warning result and schedules nothing; on
                        // success the view closes.
                        if(!objReadingExportSchedule.Schedule.Task.IsNullRec)
                        {
                            // ScheduleRun receives the trimmed route table and the deleted-route
                            // list. The list is null when no Old route was removed in this view.
                            returnResult += objReadingExportSchedule.ScheduleRun(dtScheduledRoutes, arrDeletedRoutes);

                            if(returnResult.IsSuccess)
                            {
                                returnResult += CloseView();
                            }
                        }
                        else
                        {
                            returnResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Warning, 
                                                        "Task has not yet been scheduled. Disable Auto scheduling might be flagged.");
                        }
                    }
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                                "ReadingExportSchedule component is NULL in ScheduleReadingExportRouteRun().");
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "GridState NOT FOUND in ScheduleReadingExportRouteRun().");
            }
            return returnResult;
        }

        private Result SetExportOptionsAllowOutstanding(bool p_bIsAllowOutStanding)
        {
            Result returnResult = Result.Success;
            IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
            if(objReadingExportSchedule != null)
            {
                objReadingExportSchedule.IsAllowOutstandingRoutes = p_bIsAllowOutStanding;
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                            "ReadingExportSchedule is NULL in SetExportOptionsAllowOutstanding().");
            }
            return returnResult;
        }

        /// <summary>
        /// Finds the first saved route with the given key and copies its outstanding and
        /// overwritten flags. With no match, or no schedule, both out values are
        /// NullDefault.BoolDefault.
        /// </summary>
        private Result GetReadingExportRouteOutstanding(int p_iRouteKey, out bool p_bExportOutstanding, out bool p_bOverWritten)
        {
            Result returnResult = Result.Success;
            bool bExportOutstanding = NullDefault.BoolDefault;
            bool bOverWritten = NullDefault.BoolDefault;
            IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
            if(objReadingExportSchedule != null)
            {
                foreach(IReadingExportRoute objReadingExportRoute in objReadingExportSchedule.ReadingExportRoutes)
                {
                    if(objReadingExportRoute.Route.RouteKey == p_iRouteKey)
                    {
                        bExportOutstanding = objReadingExportRoute.IsExportOutstanding;
                        bOverWritten = objReadingExportRoute.HaveBeenOverWrittenFlag;
                        break;
                    }
                }

            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "ReadingExportSchedule component is NULL in GetReadingExportRouteOutstanding().");
            }
            p_bExportOutstanding = bExportOutstanding;
            p_bOverWritten = bOverWritten;

            return returnResult;
        }

        private Result GetReadingExportRouteOverWritten(IReadingExportRouteCollection p_objReadingExportRoutes, int p_iRouteKey, out bool p_bOverwritten)
        {
            Result returnResult = Result.Success;
            bool bOverwritten = NullDefault.BoolDefault;

            // The collection is filtered on the route key and sorted by ReadingExportRouteKey
            // descending. Item 0 is therefore the record with the highest key, and its overwritten
            // flag is returned; no records return NullDefault.BoolDefault.
            p_objReadingExportRoutes.Route = p_iRouteKey;
            p_objReadingExportRoutes.SetOrderBy("ReadingExportRouteKey", OrderByDirection.Descending);

            returnResult += p_objReadingExportRoutes.Load();

            if(returnResult.IsSuccess)
            {
                if(p_objReadingExportRoutes.Count > NullDefault.IntDefault)
                {
                    IReadingExportRoute objReadingExportRoute = p_objReadingExportRoutes[0] as IReadingExportRoute;
                    bOverwritten = objReadingExportRoute.HaveBeenOverWrittenFlag;
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error,
                                            "ReadingExportRoutes load FAILED in GetReadingExportRouteOverWritten().");
            }
            p_bOverwritten = bOverwritten;
            return returnResult;
        }

        private void GetFrequency(int p_iTimeInterval, string p_sTimeIntervalUnit, out string p_sFrequency)
        {
            string sFrequency = NullDefault.StringDefault;

            // An interval above NullDefault.IntDefault is written with a trailing space and the
            // unit is appended, so 3 and M give '3 M'. When the unit equals
            // NullDefault.StringDefault, the trailing space is trimmed instead, giving '3'.
            if(p_iTimeInterval > NullDefault.IntDefault)
            {
                sFrequency = p_iTimeInterval + " ";
            }
            if(p_sTimeIntervalUnit != NullDefault.StringDefault)
            {
                sFrequency = sFrequency + p_sTimeIntervalUnit;
            }
            else
            {
                sFrequency = sFrequency.TrimEnd(' ');
            }
            p_sFrequency = sFrequency;
        }

        private Result ValidateSpecialCharacters(IReadingExportSetup p_objReadingExportSetup, out bool p_bHasSpecialCharacter)
        {
            Result returnResult = Result.Success;
            p_bHasSpecialCharacter = NullDefault.BoolDefault;
            bool bHasSpecialCharacter = NullDefault.BoolDefault;


            // Checks the sender code, then the receiver code, and shows a validation message on
            // the matching edit box for each hit. DisplayMessage's result replaces returnResult,
            // and the out value is copied from the receiver code check only when the overall
            // result succeeded.
            returnResult += CheckSpecialCharacters(p_objReadingExportSetup.SenderCode, out bHasSpecialCharacter);
            if(returnResult.IsSuccess)
            {
                if(bHasSpecialCharacter)
                {
                    returnResult = DisplayMessage(WaterMeterExportInfoviewerApplet.m_INVALIDSENDERCODE, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, m_SENDERCODEEditBox);
                }
            }

            if(returnResult.IsSuccess)
            {
                returnResult += CheckSpecialCharacters(p_objReadingExportSetup.ReceiverCode, out bHasSpecialCharacter);
                if(returnResult.IsSuccess)
                {
                    if(bHasSpecialCharacter)
                    {
                        returnResult = DisplayMessage(WaterMeterExportInfoviewerApplet.m_INVALIDRECEIVERCODE, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault,
                                                                                                                                                                                        m_RECEIVERCODEEditBox);
                    }
                }
            }

            if(returnResult.IsSuccess)
            {
                p_bHasSpecialCharacter = bHasSpecialCharacter;
            }
            return returnResult;
        }

        private Result CheckSpecialCharacters(string p_sToCheck, out bool p_bHasSpecialCharacter)
        {
            Result returnResult = Result.Success;
            p_bHasSpecialCharacter = NullDefault.BoolDefault;

            // The pattern matches any character that is not an ASCII letter or digit: 'AB12' gives
            // false, 'AB-12' or 'AB 12' gives true. A null input makes IsMatch throw
            // ArgumentNullException.
            Regex objRegEx = new Regex("[^a-zA-Z0-9]");

            if(objRegEx != null)
            {
                // The out value is true when a special character is found.
                p_bHasSpecialCharacter = objRegEx.IsMatch(p_sToCheck);
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "AlphaNumericPattern is NULL in CheckSpecialCharacters()");
            }
            return returnResult;
        }

        private Result DisplayMessage(string p_sMsgID, string p_sTitle, string p_sDelegateName, string p_sAppend, string p_sControlId)
        {
            Result returnResult = Result.Success;

            // The message ID doubles as the starting text and is passed by ref to LoadLocalString
            // to receive the localized string. A failed load ends the method with that failure.
            string strMessageText = p_sMsgID;
            returnResult = ServerApplication.Strings.LoadLocalString(ref strMessageText, this, p_sMsgID);

            if(returnResult.IsSuccess)
            {
                // A non-default p_sAppend is put in front of the text with a space, as with route
                // lists like '( R1, R2 )' followed by the message.
                if(!p_sAppend.Equals(NullDefault.StringDefault))
                {
                    strMessageText = p_sAppend + " " + strMessageText;
                }

                // With no delegate and no control ID, a titled message box is shown; with no
                // delegate but a control ID, a validation message goes on that control. The three
                // known delegate names open Yes/No boxes calling the matching handler, and any
                // other name shows nothing.
                if(p_sDelegateName.Equals(NullDefault.StringDefault))
                {
                    if(p_sControlId.Equals(NullDefault.StringDefault))
                    {
                        returnResult += OpenMessageBox(p_sTitle, strMessageText, Page);
                    }
                    else
                    {
                        returnResult += Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_sControlId), strMessageText));
                    }
                }
                else if(p_sDelegateName.Equals("OnConfirmScheduleRun"))
                {
                    // Yes/No boxes take only the text, so p_sTitle is not used on this path.
                    returnResult += OpenMessageBox(strMessageText, CmdShowMessageBox.MessageBoxType.YesNo,
                                                    new EventDelegate(OnConfirmScheduleRun), CmdShowMessageBox.MessageBoxButton.Option1);
                }
                else if(p_sDelegateName.Equals("OnConfirmDeleteExportSchedule"))
                {
                    returnResult += OpenMessageBox(strMessageText, CmdShowMessageBox.MessageBoxType.YesNo,
                                                    new EventDelegate(OnConfirmDeleteExportSchedule), CmdShowMessageBox.MessageBoxButton.Option1);
                }
                else if(p_sDelegateName.Equals("OnConfirmCreateAlreadyScheduledRouteSchedule"))
                {
                    returnResult += OpenMessageBox(strMessageText, CmdShowMessageBox.MessageBoxType.YesNo,
                                                    new EventDelegate(OnConfirmCreateAlreadyScheduledRouteSchedule), CmdShowMessageBox.MessageBoxButton.Option1);
                }
            }
            return returnResult;
        }

        public Result OnConfirmCreateAlreadyScheduledRouteSchedule(params Object[] p_objInput)
        {
            Result returnResult = Result.Success;

            if(p_objInput != null && p_objInput.Length > 0 && (Converter.CastToString(p_objInput[0])).Equals("Yes"))
            {
                GridState grdRouteGridState = GetControlValueContaining(m_ROUTEGrid) as GridState;
                if(grdRouteGridState != null)
                {
                    DataTable dtExportRoutes = grdRouteGridState.Data.ToTable();

                    // Among rows added in this view, the outstanding ones decide the next step.
                    // None schedules at once. Some, with the setup disallowing outstanding routes,
                    // shows OUTSTANDINGPrompt listing them and schedules nothing. Some, with it
                    // allowed, asks again through OnConfirmScheduleRun, which schedules on Yes.
                    DataRow[] drOutStandingRow = dtExportRoutes.Select("gcIsOutStanding = True and gcMode = 'N' ");

                    IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
                    // A missing setup counts as not allowing outstanding routes.
                    bool bIsAllowOutstandingRoutes = false;
                    if(objReadingExportSetup != null)
                    {
                        bIsAllowOutstandingRoutes = objReadingExportSetup.IsAllowOutstandingRoutes;
                    }

                    string sRouteIds = NullDefault.StringDefault;
                    if(drOutStandingRow.Length > 0)
                    {
                        foreach(DataRow drRow in drOutStandingRow)
                        {
                            sRouteIds = sRouteIds + drRow["gcRouteId"].ToString() + ", ";
                        }
                        sRouteIds = sRouteIds.Substring(0, sRouteIds.Length - 2);
                        sRouteIds = "( " + sRouteIds + " )";
                    }

                    if(drOutStandingRow.Length == NullDefault.IntDefault)
                    {
                        returnResult += ScheduleReadingExportRouteRun();
                    }
                    else if(drOutStandingRow.Length > NullDefault.IntDefault && !bIsAllowOutstandingRoutes)
                    {
                        //In case of outstanding routes and disallow it.
                        returnResult += DisplayMessage("OUTSTANDINGPrompt", "Schedule Routes", NullDefault.StringDefault, sRouteIds, NullDefault.StringDefault);
                    }
                    else
                    {
                        //In case of outstanding routes but can be scheduled.
                        returnResult += DisplayMessage(WaterMeterExportInfoviewerApplet.m_OUTSTANDINGCONFIRMATION, "Schedule Routes", "OnConfirmScheduleRun", sRouteIds, NullDefault.StringDefault);
                    }
                }
                else
                {
                    returnResult = new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "ImportWaitingRoutes State NOT FOUND in OnConfirmCreateOutStandingExportRouteSchedule().");
                }
            }
            return returnResult;
        }

        private Result DisplaySelectedReadingExportInfo()
        {
            Result returnResult = Result.Success;

            // Redraws the Routes tab and then the Export Options tab with no keys, so both go into
            // their default tab pages.
            returnResult += RenderRoutesTab();

            if(returnResult.IsSuccess)
            {
                returnResult += RenderExportOptionsTab();
            }
            return returnResult;
        }

        private Result RenderRerunScheduleSummary(IReadingExportSchedule p_objReadingExportSchedule)
        {
            Result returnResult = Result.Success;

            // Builds the run summary in order: status, run duration, file name, run and rerun
            // counters, then meter counts. Each step runs only while the earlier ones succeeded.
            returnResult += RenderProcessCurrentStatus(p_objReadingExportSchedule);

            if(returnResult.IsSuccess)
            {
                Label lblRunDuration = FindControl(m_RUNDURATIONLabel) as Label;
                if(lblRunDuration != null)
                {
                    // A schedule start later than the latest activity's start means a new run is
                    // pending, so nothing is added to the duration label. Otherwise it gets the
                    // latest activity's stop minus start, or 00 hr 00 min 00 sec when either time
                    // is NullDefault.DateTimeDefault.
                    if(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate > p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime)
                    {
                        lblRunDuration.Text = lblRunDuration.Text + NullDefault.StringDefault;
                    }
                    else
                    {
                        if(!(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.Equals(NullDefault.DateTimeDefault ))
                            && !(p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.Equals(NullDefault.DateTimeDefault)))
                        {
                            lblRunDuration.Text = lblRunDuration.Text + GetFormatedTime(new TimeSpan(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.Ticks - p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.Ticks));
                        }
                        else
                        {
                            lblRunDuration.Text = lblRunDuration.Text + "00 hr 00 min 00 sec";
                        }

                    }
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                                "Unable to find label control named " + m_RUNDURATIONLabel + " in RenderRerunScheduleSummary()");
                }
            }

            if(returnResult.IsSuccess)
            {
                IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
                if(objReadingExportSetup != null)
                {
                    Label lblFileName = FindControl(m_FILENAMELabel) as Label;
                    if(lblFileName != null)
                    {
                        if(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate > p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime)
                        {
                            lblFileName.Text = lblFileName.Text + NullDefault.StringDefault;
                        }
                        else
                        {
                            // With routes concatenated into one file, the latest activity's file
                            // name is shown; otherwise the label reads multiple files. While a run
                            // is pending, the file name label gets nothing added.
                            if(objReadingExportSetup.IsConcatRoutesToOneFile)
                            {
                                lblFileName.Text = lblFileName.Text + p_objReadingExportSchedule.LatestReadingExportActivity.FileName;
                            }
                            else
                            {
                                lblFileName.Text = lblFileName.Text + "multiple files";
                            }
                        }

                    }
                    else
                    {
                        returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                                    "Unable to find label control named " + m_FILENAMELabel + " in RenderRerunScheduleSummary()");
                    }
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                                "Null object ReadingExportSetup in CompList in RenderRerunScheduleSummary()");
                }
            }

            if(returnResult.IsSuccess)
            {
                Label lblRunCounter = FindControl(m_RUNCOUNTERLabel) as Label;
                Label lblRerunCounter = FindControl(m_RERUNCOUNTERLabel) as Label;
                if(lblRunCounter != null)
                {
                    // The counters are appended after each label's existing caption, padded with
                    // HTML non-breaking spaces.
                    lblRunCounter.Text = lblRunCounter.Text + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + Converter.CastToString(p_objReadingExportSchedule.RunNumber);
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find label control named " + m_RERUNCOUNTERLabel + " in RenderRerunScheduleSummary()");
                }

                if(lblRerunCounter != null)
                {
                    lblRerunCounter.Text = lblRerunCounter.Text + "&nbsp;" + Converter.CastToString(p_objReadingExportSchedule.RerunNumber);
                }
                else
                {
                    returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                                "Unable to find label control named " + m_RERUNCOUNTERLabel + " in RenderRerunScheduleSummary()");
                }
            }

            if(returnResult.IsSuccess)
            {
                returnResult += RenderMetersDetail(p_objReadingExportSchedule);
            }
            return returnResult;
        }

        private Result RenderMetersDetail(IReadingExportSchedule p_objReadingExportSchedule)
        {
            Result returnResult = Result.Success;
            Label lblExportedMeters = FindControl(m_EXPORTEDMETERSLabel) as Label;

            if(lblExportedMeters != null)
            {
                // Both meter labels are blanked while a new run is pending. Otherwise they show
                // the latest activity's totals from GetNoOfMeters, with a tooltip describing the
                // count.
                if(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate > p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime)
                {
                    lblExportedMeters.ToolTip = NullDefault.StringDefault;
                    lblExportedMeters.Text = NullDefault.StringDefault;
                }
                else
                {
                    lblExportedMeters.ToolTip = "No. of meters successfully exported.";
                    lblExportedMeters.Text = "<b>Exported Meters:</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + 
                                                        Converter.CastToString(GetNoOfMeters(WaterMeterExportEnums.MeterStatus.Exported, p_objReadingExportSchedule.LatestReadingExportActivity));
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find label control named " + m_EXPORTEDMETERSLabel + " in RenderMetersDetail()");
            }

            Label lblExceptionMeters = FindControl(m_EXCEPTIONMETERSLabel) as Label;
            if(lblExceptionMeters != null)
            {
                if(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate > p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime)
                {
                    lblExceptionMeters.ToolTip = NullDefault.StringDefault;
                    lblExceptionMeters.Text = NullDefault.StringDefault;
                }
                else
                {
                    lblExceptionMeters.ToolTip = "No. of meters which could not be exported due to some exceptions.";
                    lblExceptionMeters.Text = "<b>Exception Meters:</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + 
                                                        Converter.CastToString(GetNoOfMeters(WaterMeterExportEnums.MeterStatus.Exception, p_objReadingExportSchedule.LatestReadingExportActivity));
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find label control named " + m_EXCEPTIONMETERSLabel + " in RenderMetersDetail()");
            }
            return returnResult;
        }

        private Result RenderProcessCurrentStatus(IReadingExportSchedule p_objReadingExportSchedule)
        {
            Result returnResult = Result.Success;

            Label lblCurrentStatusValue = FindControl(m_CURRENTSTATUSVALUELabel) as Label;
            if(lblCurrentStatusValue != null)
            {
                string strStatusDetails = NullDefault.StringDefault;

                EditBox ebScheduleDateTime = FindControl(m_SCHEDULEDATETIMEEditBox) as EditBox;

                // Pending-run branch: the date box is captioned Reschedule ReRun or Reschedule Run
                // depending on IsRerun, the Rerun button is hidden, and the status reads Scheduled
                // with the schedule's start. Otherwise the Reschedule button is hidden and the
                // text follows the latest activity's status.
                if(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate > p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime)
                {
                    if(ebScheduleDateTime != null)
                    {
                        if(p_objReadingExportSchedule.IsRerun)
                        {
                            ebScheduleDateTime.LabelText = "Reschedule ReRun";
                        }
                        else
                        {
                            ebScheduleDateTime.LabelText = "Reschedule Run";
                        }
                    }

                    Button cmdRerunRoute = FindControl("btnRerun") as Button;
                    if(cmdRerunRoute != null)
                    {
                        cmdRerunRoute.Visible = false;
                    }


                    lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Scheduled) + "<br/>";
                    strStatusDetails = "<b>Scheduled on:</b>" +
                                        p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate.ToShortDateString() +
                                        " at " + Converter.CastToString(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate.TimeOfDay) + 
                                        " <br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                }
                else
                {
                    if(ebScheduleDateTime != null)
                    {
                        ebScheduleDateTime.LabelText = "Schedule ReRun";
                    }

                    Button cmdRescheduleRoute = FindControl("btnReschedule") as Button;
                    if(cmdRescheduleRoute != null)
                    {
                        cmdRescheduleRoute.Visible = false;
                    }


                    ReadingExportStatus eExportStatus = p_objReadingExportSchedule.LatestReadingExportActivity.Status;
                    // Completed, completed with errors, aborting, failed and aborted show the stop
                    // time. Processing, queued and pending show the start time, and also disable
                    // the schedule date box and hide both buttons through
                    // DisableScheduleRerunOKButton. A status not listed keeps the label's text
                    // with no details added.
                    switch(eExportStatus)
                    {
                        case ReadingExportStatus.Scheduled:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Scheduled) + "<br/>";
                            strStatusDetails = "<b>Scheduled on:</b>" +
                                                p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.Schedule.TimeSchedule.StartingDate.TimeOfDay) + 
                                                " <br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            break;
                        case ReadingExportStatus.Completed:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Completed) + "<br/>";
                            strStatusDetails = "<b>Processed on:</b>" + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.TimeOfDay) +
                                                " <br/><b> Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            break;
                        case ReadingExportStatus.ProcessCompletedWithErrors:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.ProcessCompletedWithErrors) + "<br/>";
                            strStatusDetails = "<b>Processed on:</b> " + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.TimeOfDay) +
                                                " <br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            break;
                        case ReadingExportStatus.Processing:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Processing) + "<br/>";
                            strStatusDetails = "<b>Process Started on:</b> " + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.TimeOfDay) +
                                                "<br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            returnResult += DisableScheduleRerunOKButton(false);
                            break;
                        case ReadingExportStatus.Queued:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Queued) + "<br/>";
                            strStatusDetails = "<b>Process Started on:</b> " + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.TimeOfDay) +
                                                "<br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            returnResult += DisableScheduleRerunOKButton(false);
                            break;
                        case ReadingExportStatus.Pending:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Pending) + "<br/>";
                            strStatusDetails = "<b>Process Started on:</b> " + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StartDateTime.TimeOfDay) +
                                                "<br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            returnResult += DisableScheduleRerunOKButton(false);
                            break;
                        case ReadingExportStatus.Aborting:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Aborting) + "<br/>";
                            strStatusDetails = " <b>Processed on: </b> " + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.TimeOfDay) +
                                                " <br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            break;
                        case ReadingExportStatus.Failed:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Failed) + "<br/>";
                            strStatusDetails = " <b>Processed on: </b> " + 
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.TimeOfDay) +
                                                " <br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            break;
                        case ReadingExportStatus.Aborted:
                            lblCurrentStatusValue.Text = Converter.CastToString(ReadingExportStatus.Aborted) + "<br/>";
                            strStatusDetails = " <b>Processed on: </b> " +
                                                p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.ToShortDateString() +
                                                " at " + Converter.CastToString(p_objReadingExportSchedule.LatestReadingExportActivity.StopDateTime.TimeOfDay) +
                                                " <br/> <b>Initiated By:</b> " + p_objReadingExportSchedule.AddedBy;
                            break;
                    }
                }
                // The detail text is appended after whatever the chosen branch wrote.
                lblCurrentStatusValue.Text = lblCurrentStatusValue.Text + strStatusDetails;
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find label control named " + m_CURRENTSTATUSVALUELabel + " in RenderProcessCurrentStatus()");
            }
            return returnResult;
        }

        private string GetFormatedTime(TimeSpan p_TS)
        {
            StringBuilder strBuffer = new StringBuilder();

            // Hours are the whole span in hours and are not wrapped at 24; minutes and seconds are
            // the remainders of the total minutes and total seconds by 60. For 3725 seconds, 1.03
            // hours gives 1, 62.08 minutes gives 2 and 3725 seconds gives 5, so the text is 1 hr 2
            // min 5 sec. Math.Abs makes a negative span print like a positive one.
            strBuffer.Append(Converter.CastToInt(Math.Abs(p_TS.TotalHours)) + " hr ");

            double dbMin = Math.Abs(p_TS.TotalMinutes);
            strBuffer.Append(Converter.CastToInt((dbMin % 60)) + " min ");

            double dbSecond = Math.Abs(p_TS.TotalSeconds);
            strBuffer.Append(Converter.CastToInt((dbSecond % 60)) + " sec");

            return strBuffer.ToString();
        }

        private Result DisableScheduleRerunOKButton(bool p_bIsEnabled)
        {
            Result returnResult = Result.Success;
            EditBox ebScheduleDateTime = FindControl(m_SCHEDULEDATETIMEEditBox) as EditBox;
            if(ebScheduleDateTime != null)
            {
                // Callers pass false, so the date box is disabled. Both the Reschedule and Rerun
                // buttons are hidden whatever the argument is.
                ebScheduleDateTime.Enabled = p_bIsEnabled;
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, 
                                            "Unable to find EditBox control named ebScheduleDateTime in DisableScheduleRerunOKButton()");
            }

            Button cmdRescheduleRoute = FindControl("btnReschedule") as Button;
            if(cmdRescheduleRoute != null)
            {
                cmdRescheduleRoute.Visible = false;
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find button control named " + "btnOK" + " in DisableScheduleRerunOKButton()");
            }

            Button cmdRerunRoute = FindControl("btnRerun") as Button;
            if(cmdRerunRoute != null)
            {
                cmdRerunRoute.Visible = false;
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error,
                                            "Unable to find button control named btnOK in DisableScheduleRerunOKButton()");
            }
            return returnResult;
        }

        private Result SetExportOptions()
        {
            Result returnResult = Result.Success;
            IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

            if(objReadingExportSetup != null)
            {
                // One Hashtable is filled for the sort-by columns, cleared, then refilled for the
                // templates. Each fill becomes one drop-down's items, and the second fill runs
                // only if the first succeeded.
                Hashtable hTable = new Hashtable();

                returnResult = objReadingExportSetup.GetConfigItems(m_NODESORTBYCOLUMNS, ref hTable);
                if(returnResult.IsSuccess)
                {
                    returnResult += PopulateControl(m_SORTBYCOLUMNSDropDown, hTable);
                }

                if(returnResult.IsSuccess)
                {
                    hTable.Clear();
                    returnResult += objReadingExportSetup.GetConfigItems(m_NODETEMPLATE, ref hTable); 
                    if(returnResult.IsSuccess)
                    {
                        returnResult += PopulateControl(m_EXPORTFILETEMPLATEDropDown, hTable);
                    }
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "ReadingExportSetup component is NULL in SetExportOptions()");
            }
            return returnResult;
        }

        private Result LoadReadingExportSetup()
        {
            Result returnResult = Result.Success;

            if(returnResult.IsSuccess)
            {
                IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
                if(objReadingExportSetup != null)
                {
                    IReadingExportSetupCollection objReadingExportSetups = NewComponent(m_READINGEXPORTSETUPSMoniker, CurrentUser) as IReadingExportSetupCollection;

                    if(objReadingExportSetups != null)
                    {
                        // Only the first meter reading export setup is copied into the CompList
                        // setup. If none exists, the user is told and the view closes.
                        returnResult = objReadingExportSetups.GetReadingExportSetup(ExportType.MeterReading);
                    }
                    else
                    {
                        returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                                    "ReadingExportSetups component is NULL in LoadExportOptions().");
                    }

                    // When the collection could not be created, returnResult already holds a
                    // NULLComponent failure, so the branch below adds FAILEDLoad to it.
                    if(returnResult.IsSuccess)
                    {
                        if(objReadingExportSetups.Count > NullDefault.IntDefault)
                        {
                            returnResult += objReadingExportSetup.CopyFrom(objReadingExportSetups[0]);
                        }
                        else
                        {
                            returnResult += DisplayMessage(WaterMeterExportInfoviewerApplet.m_NOTFOUNDEXPORTSETUP, "Water Meter Export Infoviewer", NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
                            if(returnResult.IsSuccess)
                            {
                                // CloseView's Result is not added, so the method can return
                                // success after closing the view.
                                this.CloseView();
                            }
                        }
                    }
                    else
                    {
                        returnResult += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, "ReadingExportSetups load FAILED in LoadExportOptions().");
                    }
                }
                else
                {
                    returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                                "ReadingExportSetup component is NULL in LoadExportOptions().");
                }
            }
            return returnResult;
        }

        private Result PopulateControl(string p_sDropDownType, Hashtable p_htDropDownItems)
        {
            Result returnResult = Result.Success;
            DropDownBox ctlDropDownControl = FindControl(p_sDropDownType) as DropDownBox;
            if(ctlDropDownControl != null)
            {
                // An empty item table is an error for that drop-down. Items are added in Hashtable
                // enumeration order, which .NET leaves unspecified. The selected value then comes
                // from the schedule's ExportTemplateFile or SortByColumns, depending on which
                // drop-down is being filled.
                if(p_htDropDownItems.Count > 0)
                {
                    IReadingExportSchedule objReadingExportSchedule = CompList.GetByID(m_READINGEXPORTSCHEDULE) as IReadingExportSchedule;
                    if(objReadingExportSchedule != null)
                    {
                        IDictionaryEnumerator idDictionaryEnum = p_htDropDownItems.GetEnumerator();
                        while(idDictionaryEnum.MoveNext())
                        {
                            ctlDropDownControl.AddItem(new DropDownItem(Converter.CastToString(idDictionaryEnum.Key), Converter.CastToString(idDictionaryEnum.Value), ""));
                        }
                        if(p_sDropDownType == m_EXPORTFILETEMPLATEDropDown)
                        {
                            ctlDropDownControl.SelectedValue = objReadingExportSchedule.ExportTemplateFile;
                        }
                        else if(p_sDropDownType == m_SORTBYCOLUMNSDropDown)
                        {
                            ctlDropDownControl.SelectedValue = objReadingExportSchedule.SortByColumns;
                        }
                    }
                    else
                    {
                        returnResult = new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                                    "Null object ReadingExport in CompList in PopulateControl().");
                    }
                }
                else
                {
                    returnResult = new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, 
                                                p_sDropDownType + "  DropDown Items were NOT FOUND in PopulateControl().");
                }
            }
            else
            {
                returnResult = new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, 
                                            "Control " + p_sDropDownType + " NOT FOUND in PopulateControl().");
            }
            return returnResult;
        }

        private Result EnableExportOptionsControls()
        {
            Result returnResult = Result.Success;

            IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;
            if(objReadingExportSetup != null)
            {
                // Each option checkbox and its day boxes are enabled to match that option's setup
                // flag: concatenate routes, exclude billed, exclude service requests (before and
                // after days), and exclude last-read meters. A failed command stops the commands
                // after it.
                returnResult = Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_CONCATENATEROUTESCheckBox), "enabled", objReadingExportSetup.IsConcatRoutesToOneFile));


                if(returnResult.IsSuccess)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEMETERSBILLEDCheckBox), "enabled", objReadingExportSetup.IsExcludeBilled));

                    if(returnResult.IsSuccess)
                    {
                        returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEBILLEDDAYSEditBox), "enabled", objReadingExportSetup.IsExcludeBilled));
                    }
                }

                if(returnResult.IsSuccess)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEMETERSSERVICEREQUESTCheckBox), "enabled", objReadingExportSetup.IsExcludeServiceRequest));

                    if(returnResult.IsSuccess)
                    {
                        returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDESRBEFOREDAYSEditBox), "enabled", objReadingExportSetup.IsExcludeServiceRequest));
                    }

                    if(returnResult.IsSuccess)
                    {
                        returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDESRAFTERDAYSEditBox), "enabled", objReadingExportSetup.IsExcludeServiceRequest));
                    }
                }

                if(returnResult.IsSuccess)
                {
                    returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXCLUDEMETERSLASTREADINGCheckBox), "enabled", objReadingExportSetup.IsExcludeLastReadMeters));

                    if(returnResult.IsSuccess)
                    {
                        returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_EXPORTLASTREADINGDAYSEditBox), "enabled", objReadingExportSetup.IsExcludeLastReadMeters));
                    }
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                            "Null object ReadingExportSetup in CompList in EnableExportOptionsControls()");
            }
            return returnResult;
        }

        private Result SetEnableForMeterEditBoxes(bool p_bIsChecked, string p_sControlID)
        {
            Result returnResult = Result.Success;
            // Unchecking an exclusion sets its day box to NullDefault.IntDefault, then disables it
            // and drops its Required attribute. Checking it only enables the box and makes it
            // required.
            if(!p_bIsChecked)
            {
                returnResult = SetControlValueContaining(p_sControlID, NullDefault.IntDefault);
            }

            if(returnResult.IsSuccess)
            {
                returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(p_sControlID), "enabled", p_bIsChecked));
            }

            if(returnResult.IsSuccess)
            {
                returnResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(p_sControlID), "Required", p_bIsChecked));
            }
            return returnResult;
        }

        /// <summary>
        /// Method to nullify the meter export exclude edit boxes if set 
        /// to 0.
        /// </summary>
        private Result NullifyMeterEditBoxes(string p_sControlID)
        {
            Result returnResult = Result.Success;

            IReadingExportSetup objReadingExportSetup = CompList.GetByID(m_READINGEXPORTSETUP) as IReadingExportSetup;

            if(objReadingExportSetup != null)
            {
                // The service request before-days ID zeroes both the before and after day counts
                // on the setup. The after-days ID and any unlisted ID change nothing.
                switch(p_sControlID)
                {
                    case m_EXCLUDEBILLEDDAYSEditBox:
                        objReadingExportSetup.ExcludeBilledBeforeDays = 0;
                        break;
                    case m_EXCLUDESRBEFOREDAYSEditBox:
                        objReadingExportSetup.ExcludeServiceRequestBeforeDays = 0;
                        objReadingExportSetup.ExcludeServiceRequestAfterDays = 0;
                        break;
                    case m_EXPORTLASTREADINGDAYSAGOEditBox:
                        objReadingExportSetup.ExcludeLastReadBeforeDays = 0;
                        break;
                }
            }
            else
            {
                returnResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, 
                                            "ReadingExportSetups is NULL in NullifyMeterEditBoxes()");
            }

            return returnResult;
        }

        #endregion Screen Methods

        /// <summary>
        /// Creates a tabpane tab page.
        /// </summary>
        /// <param name="p_sTabPageID">The string unique identifier for the tab pane tab page.</param>
        /// <param name="p_sTabTitle">The string title of the tab pane tab page.</param>
        /// <param name="p_sMethod">The string Method name of the tab pane tab page.</param>
        private TabPage CreateTabPage(string p_sTabPageID, string p_sTabTitle, string p_sMethod)
        {
            // The Method string names the handler raised when the tab is clicked, as with
            // OnClickRerunHistoryTab in RenderRerunRoutesTab.
            TabPage tpgReturn = new TabPage();
            tpgReturn.ID = p_sTabPageID;
            tpgReturn.Title = p_sTabTitle;
            tpgReturn.Method = p_sMethod;
            return tpgReturn;
        }
        #endregion Private Methods
    }
    #endregion class WaterMeterExportInfoviewerApplet
}
