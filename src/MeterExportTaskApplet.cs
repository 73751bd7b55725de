/*
 * Backs a web form for configuring a scheduled meter reading export task, and keeps one
 * WaterMeterExportTaskCondition in applet state under the METEREXPORTTASKCONDITION key. The task
 * host passes configuration in through the TaskConfig setter, which turns XML into that stored
 * condition, and calls InitViewEx with a task key that picks new or existing mode. InitialLoad
 * then shows either an editable, required Reading Cycle box or a read-only summary of an existing
 * task's latest export schedule and its routes. On submit, OnValidate loads the entered cycle code
 * as an IReadingCycle before GetControlValues copies it into the condition. TaskConfig or
 * GetCondition then hand that condition back.
 */
using System;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.MeterManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using Welririx.Core.Business;
using Welririx.Billing;

namespace Welririx.MeterManagement.Water
{
    #region MeterExportTaskApplet
    /// <summary>
    /// Summary description for MeterExportTaskApplet
    /// </summary>
    public class MeterExportTaskApplet : ContainedVisualApplet, ICalendarBasedTaskApplet
    {
        #region Constructors

        public MeterExportTaskApplet()
        {
        }

        #endregion

        #region Enums

        /// <summary>
        /// Codes attached to Results raised here: NULLComponent when the route component cannot be
        /// created, and NOTFOUNDControl when reading a form control throws.
        /// </summary>
        private struct AppletResultCodes
        {
            public const long NULLComponent = 0;
            public const long NOTFOUNDControl = 1;
            public static long FAILLoad = 3;
        }

        #endregion

        #region Constants

        /// <summary>
        /// CleanUpStateSettings clears each of the five state keys in this block: task key,
        /// condition, load flag and the two date-field flags.
        /// </summary>
        private const string m_SVTASKKEY = "TaskKey";
        private const string m_SVMETEREXPORTTASKCONDITION = "METEREXPORTTASKCONDITION";
        private const string m_SVLOADCONDITIONS = "LOADCONDITIONS";
        /// <summary>
        /// Moniker of the child applet that OnClickSchedule opens for a clicked schedule key.
        /// </summary>
        private const string m_WATERMETEREXPORTINFOVIEWERAPPLETMoniker = "Welririx.MeterManagement.Water.WaterMeterExportInfoviewerApplet";
        /// <summary>
        /// Key under which SetDefaultValues registers the ReadingExportRoute component; the Reading
        /// Cycle edit boxes bind through a path that starts with this same name.
        /// </summary>
        private const string m_ReadingExportRoute = "ReadingExportRoute";
        private const string m_SVSHOWDATEFIELDS = "ShowDateFields";
        private const string m_SVREQUIREDATEFIELDS = "RequireDateFields";

        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs the base defaults first and adds the route component only when they succeed. A null
        /// component becomes an error Result rather than an exception, so callers must check the
        /// returned Result.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result rReturn = Result.Success;

            rReturn += base.SetDefaultValues();
            if (rReturn.IsSuccess)
            {
                IReadingExportRoute readingExportRoute = ServerApplication.NewComponent<IReadingExportRoute>();
                if (readingExportRoute != null)
                {
                    CompList.Add(readingExportRoute, m_ReadingExportRoute);
                }
                else
                {
                    rReturn += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null component ReadingExportRoute in SetDefaultValues().");
                }
            }
            return rReturn;
        }

        /// <summary>
        /// Joins the base PagePath and the control file name with a slash, so a PagePath of
        /// "/Tasks" gives "/Tasks/MeterExportTaskRun.ascx".
        /// </summary>
        protected override string PageUrl
        {
            get { return base.PagePath + "/" + m_METEREXPORTSCHEDULEDTASKCONDITIONAscx; }
        }

        /// <summary>
        /// Drops every state value this applet sets, so a later task edit does not pick up a stale
        /// condition, task key or load flag.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue(m_SVTASKKEY);
            this.ClearStateValue(m_SVMETEREXPORTTASKCONDITION);
            this.ClearStateValue(m_SVSHOWDATEFIELDS);
            this.ClearStateValue(m_SVREQUIREDATEFIELDS);
            this.ClearStateValue(m_SVLOADCONDITIONS);
        }

        #endregion

        #region ICalendarBasedTaskApplet Members

        /// <summary>
        /// Task config page name
        /// </summary>
        public string TaskConfigPageName
        {
            // Same control file name that PageUrl appends to the page path.
            get { return m_METEREXPORTSCHEDULEDTASKCONDITIONAscx; }
        }

        /// <summary>
        /// Passes task key 1, which InitialLoad treats as a new task because only keys greater than
        /// 1 load an existing one.
        /// </summary>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig)
        {
            return InitViewEx(p_Key, p_Id, p_sConfig, 1);
        }

        /// <summary>
        /// Invoked to provide all initialisation required for a run.
        /// </summary>
        /// <param name="p_Key">Key returned by the applet.</param>
        /// <param name="p_Id">id returned by the applet.</param>
        /// <param name="p_sConfig">Config returned by the applet.</param>
        /// <param name="taskKey">Task identifier - needed for OnClickSchedule</param>
        /// <returns>Returns successful or a failure</returns>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            // Forwards to the seven-argument overload with null and two true flags.
            return InitViewEx(p_Key, p_Id, p_sConfig, taskKey, null, true, true);
        }

        /// <summary>
        /// Initialize the task List 
        /// </summary>
        /// <returns>
        /// Result - success/failure
        /// </returns>
        protected override Result InitialLoad()
        {
            Result rReturn = Result.Success;
            //Get the key that was passed through. Should be 1 when the task is first being set up / 
            //or the key of an existing task to show details
            int iTaskKey = Converter.CastToInt(GetStateValue(m_SVTASKKEY));
            // gaBlank is the GroupArea declared in MeterExportTaskRun.ascx; the DynamicGUI puts
            // the generated controls into it.
            GroupArea dialogArea = this.FindControl("gaBlank") as GroupArea;
            DynamicGUI dynamicGUI = new DynamicGUI(dialogArea);
            ITask iTask;
            IReadingExportScheduleCollection readingExportScheduleColl;
            CheckBox chkDisableAutoScheduling;
            Label lblspacer;
            // Key 1 or lower takes the empty-form branch, while a key such as 57 loads task 57 for
            // read-only display.
            if (iTaskKey > 1) //Load an existing task 
            {
                //Get the task details for the task which was passed to this form
                iTask = ServerApplication.NewComponent("Welririx.Core.BatchProcessing.Task", this.CurrentUser) as ITask;
                iTask.TaskKey = iTaskKey;
                rReturn += iTask.LoadByKey();

                // If the task does not load, nothing is rendered, and the Result from LoadByKey is
                // what the caller gets back.
                if (iTask.IsLoaded)
                {
                    // Clears the group area before rebuilding it, so controls from an earlier
                    // render are removed before new ones are added.
                    dialogArea.Controls.Clear();
                    dynamicGUI.SetToDefaultParent();
                    //Reload ReadingExportRoute Collection using stored ScheduleKey[pre assumption: there is only one sechedule for this task
                    readingExportScheduleColl = ServerApplication.NewComponent<IReadingExportScheduleCollection>();
                    rReturn += readingExportScheduleColl.LoadReadingExportSchedule(iTask.Schedule[0].ScheduleKey);
                    SetCycleParam(dynamicGUI);

                    
                    dynamicGUI.SetToDefaultParent();
                    chkDisableAutoScheduling = new CheckBox();
                    chkDisableAutoScheduling.ID = "chkDisableAutoScheduled";
                    // The checkbox is display-only: it is ticked exactly when the stored condition
                    // has a non-empty reading cycle, and it is disabled so the user cannot change
                    // it.
                    if (m_WaterMeterExportTaskConditionConfig.MeterReadingCycle == null || m_WaterMeterExportTaskConditionConfig.MeterReadingCycle == NullDefault.StringDefault)
                        chkDisableAutoScheduling.Checked = false;
                    else
                        chkDisableAutoScheduling.Checked = true;

                    chkDisableAutoScheduling.Enabled = false;
                    chkDisableAutoScheduling.Text = "Disable Auto Scheduling";
                    chkDisableAutoScheduling.Width = 200;
                    chkDisableAutoScheduling.ToolTip = "Export scheduled from the batch manager";
                    dynamicGUI.AddCheckBox(chkDisableAutoScheduling , DynamicGUI.ControlAlignment.Left, false);

                    lblspacer = new Label();
                    lblspacer.ID = "lblspacer";
                    lblspacer.Visible = false;
                    dynamicGUI.AddLabel(lblspacer, DynamicGUI.ControlAlignment.Left, true);
                   
                    // Only the last schedule in the loaded collection is shown. It is copied into
                    // a new collection of one item, so the outer loop runs at most once and the
                    // schedule counter prefix is 1.
                    if (readingExportScheduleColl.Count > NullDefault.IntDefault)
                    {
                        int readingExportScheduleIt = 0;
                        IReadingExportSchedule schedule = readingExportScheduleColl[readingExportScheduleColl.Count - 1] as IReadingExportSchedule;
                        IReadingExportScheduleCollection latestReadingExportScheduleColl = ServerApplication.NewComponent<IReadingExportScheduleCollection>();
                        rReturn += latestReadingExportScheduleColl.Add(schedule);
                        foreach (IReadingExportSchedule exportSchedule in latestReadingExportScheduleColl)
                        {
                            ++readingExportScheduleIt;
                            if (dialogArea != null)
                            {
                                int scheduleKey = exportSchedule.ReadingExportScheduleKey;
                                dynamicGUI.SetToDefaultParent();
                                // Each schedule gets a text template whose ID starts with the
                                // schedule counter, and SetParent then nests the two labels inside
                                // that template.
                                rReturn += dynamicGUI.AddTextTemplate(readingExportScheduleIt + "ttScheduled", "{0}{1}", 300, DynamicGUI.ControlAlignment.Vertical, true);
                                dynamicGUI.SetParent(readingExportScheduleIt + "ttScheduled");
                                rReturn += dynamicGUI.AddLabel(readingExportScheduleIt + "lbl" + scheduleKey, "Export Schedule#  ", "", false, DynamicGUI.ControlAlignment.Vertical, false, 100, "", true);
                                // The ID puts the schedule key after a '^' and names
                                // OnClickSchedule as the handler. For schedule key 42 the ID is
                                // "1lblScheduleKey^42", which OnClickSchedule splits back to 42.
                                rReturn += dynamicGUI.AddLabel(readingExportScheduleIt + "lblScheduleKey^" + scheduleKey, " " + scheduleKey, "OnClickSchedule", false, DynamicGUI.ControlAlignment.Left, false, 100, "", true);

                                int iReadingExportRouteIt = NullDefault.IntDefault;
                                // Lists each route of the schedule as a Cycle and Route label pair
                                // under its own template.
                                foreach (IReadingExportRoute readingExportRoute in exportSchedule.ReadingExportRoutes)
                                {
                                    ++iReadingExportRouteIt;
                                    string sRouteID = readingExportRoute.Route.RouteId;
                                    string sCycle = readingExportRoute.Route.ReadingCycle.Code;

                                    // Goes back to the default parent so each route template is
                                    // added at the top level, not inside the previous route's
                                    // template.
                                    dynamicGUI.SetToDefaultParent();
                                    // Route position and route ID are joined into the control ID
                                    // with "_" between them, so every route gets its own ID within
                                    // the schedule even if route IDs repeat.
                                    rReturn = rReturn + dynamicGUI.AddTextTemplate(readingExportScheduleIt + "ttRoute" + iReadingExportRouteIt + "_" + sRouteID, "{0}{1}", 500, false);
                                    dynamicGUI.SetParent(readingExportScheduleIt + "ttRoute" + iReadingExportRouteIt + "_" + sRouteID);
                                    rReturn = rReturn + dynamicGUI.AddLabel(readingExportScheduleIt + "lblCycle" + iReadingExportRouteIt + "_" + sRouteID + sCycle, "Cycle: " + sCycle, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Vertical, false, 200, "", true);
                                    rReturn = rReturn + dynamicGUI.AddLabel(readingExportScheduleIt + "lblRoute" + iReadingExportRouteIt + "_" + sRouteID, "   Route: " + sRouteID, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Left, false, 200, "", true);
                                }
                            }
                        }
                    }
                }
            }
            else //display empty form
            {
                // New-task form: one required Reading Cycle box with a popup button and a
                // 10-character limit, bound to the route component registered in SetDefaultValues.
                EditBox readingCycleEditBox = new EditBox();
                readingCycleEditBox.Bind = "ReadingExportRoute.Route.ReadingCycle.Code";
                readingCycleEditBox.Moniker = "Welririx.MeterManagement.Water.ReadingExportRoute";
                readingCycleEditBox.MaxLength = 10;
                readingCycleEditBox.HasPopupButton = true;
                readingCycleEditBox.LabelTip = "Meter Reading Cycle.";
                readingCycleEditBox.LabelText = "Reading Cycle";
                readingCycleEditBox.LabelOffset = 95;
                readingCycleEditBox.ID = "ebReadingCycle";
                readingCycleEditBox.Width = 207;
                readingCycleEditBox.Required = true;
                // When the LOADCONDITIONS flag in state is true, the box is filled from the stored
                // condition. If no condition is stored, GetExportRunStateValue supplies a new one
                // and an error Result.
                bool bLoadExistingTask = GetStateValue<bool>(m_SVLOADCONDITIONS);
                if (bLoadExistingTask)
                {
                    rReturn += GetExportRunStateValue(m_SVMETEREXPORTTASKCONDITION, out m_WaterMeterExportTaskConditionConfig);
                    readingCycleEditBox.Text = m_WaterMeterExportTaskConditionConfig.MeterReadingCycle;
                }
                rReturn += dynamicGUI.AddEditBox(readingCycleEditBox, (byte)DynamicGUI.ControlAlignment.Vertical, 0);
            }
            return rReturn;
        }

        /// <summary>
        /// Handles clicks on the schedule-key labels built in InitialLoad. It splits the clicked
        /// control's ID on '^' and, only when exactly two parts result, opens the export info
        /// viewer with the second part as the schedule key. An ID with no '^', or with more than
        /// one, opens nothing and returns success.
        /// </summary>
        public Result OnClickSchedule()
        {
            Result rReturn = Result.Success;

            string[] arrRunId = VContext.SourceID.Split('^');
            if (arrRunId.Length == 2)
            {
                int iScheduleKey = Converter.CastToInt(arrRunId[1]);
                rReturn += CallChildApplet(m_WATERMETEREXPORTINFOVIEWERAPPLETMoniker, null, iScheduleKey);
            }
            return rReturn;
        }
        /// <summary>
        /// Configuration for this type of task
        /// </summary>
        public string TaskConfig
        {
            // Serializes the stored condition to XML. When no condition is in state, the failed
            // lookup skips serialization and the getter returns an empty string.
            get
            {
                //Declare a new Serializer and StringBuilder 
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(WaterMeterExportTaskCondition));
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                StringWriter writer = new StringWriter(stringBuilder);
                Result rReturn = Result.Success;

                rReturn = GetExportRunStateValue(m_SVMETEREXPORTTASKCONDITION, out m_WaterMeterExportTaskConditionConfig);
                if (rReturn.IsSuccess && m_WaterMeterExportTaskConditionConfig != null)
                {
                    xmlSerializer.Serialize(writer, m_WaterMeterExportTaskConditionConfig);
                }
                return stringBuilder.ToString();
            }
            // A non-empty value replaces the working condition with the one read from the XML,
            // while an empty string keeps the current working condition. Either way, that
            // condition is then saved to state.
            set
            {
                //Declare a new Serializer
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(WaterMeterExportTaskCondition));
                System.IO.StringReader stringReader = null;
                if (value.Length > 0)
                {
                    stringReader = new System.IO.StringReader(value);
                    m_WaterMeterExportTaskConditionConfig = (WaterMeterExportTaskCondition)xmlSerializer.Deserialize(stringReader);
                }
                this.SaveStateValue(m_SVMETEREXPORTTASKCONDITION, m_WaterMeterExportTaskConditionConfig);
            }

        }

        /// <summary>
        /// Override the abstract onValidate so the applet can validate the form before going to the task store
        /// </summary>
        /// <returns></returns>
        public override Result OnValidate()
        {
            // Any failed validation, including the fatal Result added for an unknown cycle, is
            // replaced by a single fatal Result with code 500 that carries only the original
            // exception.
            Result rReturn = Result.Success;
            bool bValidParams = NullDefault.BoolDefault;
            // ValidateMeterExportParams sets the flag to true and reports an unknown cycle through
            // its Result, so the Result decides the branch.
            rReturn += ValidateMeterExportParams(out bValidParams);
            if (rReturn.IsSuccess && bValidParams)
            {
                // Only a form that passed validation reaches GetControlValues, which writes the
                // entered cycle into the condition.
                rReturn = GetControlValues();
            }
            else
            {
                rReturn = new Result(500, ResultSeverity.Fatal, rReturn.Exception);
            }
            return rReturn;
        }

        public Result GetCondition(int scheduleKey, out object condition)
        {
            Result rReturn = Result.Success;
            condition = null;
            // This assignment replaces the initial Success, so only the Result from
            // GetControlValues and the Result from the state reload decide success.
            rReturn = GetControlValues();

            rReturn += GetExportRunStateValue(m_SVMETEREXPORTTASKCONDITION, out m_WaterMeterExportTaskConditionConfig);

            if (rReturn.IsSuccess)
            {
                // The condition handed out is the one just reloaded from state, and condition
                // stays null when any step failed.
                condition = m_WaterMeterExportTaskConditionConfig;
            }
            return rReturn;
        }

        /// <summary>
        /// Gets the Values in the browser and sets up the ITask to be returned for the Task Manager
        /// </summary>
        /// <returns>Result - success/failure</returns>
        private Result GetControlValues()
        {
            // Reads the condition from state and then the edit box text. When both succeed, it
            // sets the cycle, marks the condition as not processing and resets its schedule key.
            // With no stored condition, it only returns the lookup error.
            Result rReturn = Result.Success;

            //Get the schedule condition
            rReturn = GetExportRunStateValue(m_SVMETEREXPORTTASKCONDITION, out m_WaterMeterExportTaskConditionConfig);
            string readingCycle = NullDefault.StringDefault;

            //Only save 1 variable, which will be used to determine which meter read route to run and which schedule to run (used in MeterReadRunTask)
            if (rReturn.IsSuccess && m_WaterMeterExportTaskConditionConfig != null)
            {
                rReturn += GetFormControlValue("ebReadingCycle", ref readingCycle);
                if (rReturn.IsSuccess)
                {
                    m_WaterMeterExportTaskConditionConfig.MeterReadingCycle = readingCycle;
                    m_WaterMeterExportTaskConditionConfig.IsProcessing = false;
                    m_WaterMeterExportTaskConditionConfig.ReadingExportScheduleKey = NullDefault.IntDefault;//must to clear here!!!
                }
            }
            return rReturn;
        }

        /// <summary>
        /// extract the value from form controls
        /// </summary>
        /// <param name="p_sControlID"></param>
        /// <param name="controlValue"></param>
        /// <returns></returns>
        private Result GetFormControlValue(string p_sControlID, ref string controlValue)
        {
            // Looks the control up by its decorated name. A null value leaves controlValue at the
            // caller's default, and any exception is reported as NOTFOUNDControl rather than
            // thrown.
            Result rReturn = Result.Success;
            try
            {
                object o = base.GetControlValue(base.GetDecoratedName(p_sControlID));
                if (o != null)
                {
                    controlValue = Converter.CastToString(o);
                }
            }
            catch (Exception)
            {
                rReturn += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Control " + p_sControlID + " NOT FOUND in GetFormControlValue.");
            }
            return rReturn;
        }

        /// <summary>
        /// Pre check the meter export parameter
        /// </summary>
        /// <param name="p_bIsValidInput"></param>
        /// <returns></returns>
        private Result ValidateMeterExportParams(out bool p_bIsValidInput)
        {
            // If the cycle component cannot be created, nothing is checked and success is returned
            // with the flag still true.
            Result rReturn = Result.Success;
            p_bIsValidInput = true;
            IReadingCycle cycle = base.NewComponent<IReadingCycle>();
            string readingCycle = NullDefault.StringDefault;
            if (cycle != null)
            {
                rReturn += GetFormControlValue("ebReadingCycle", ref readingCycle);//or from widgte via GetControlValue
                if (rReturn.IsSuccess)
                {
                    // Loads the cycle by the entered code. For an unknown code IsLoaded stays
                    // false, and ShowErrorMessage adds a fatal Result with code 100.
                    cycle.Code = readingCycle;
                    rReturn += cycle.Load();
                    if (!cycle.IsLoaded)
                    {
                        rReturn += ShowErrorMessage(100, "InvalidBillingCyle");
                    }
                }
            }
            return rReturn;
        }

        /// <summary>
        /// Shows a fixed "Invalid Reading Cycle" message box when ServerApplication.Strings is
        /// non-null. Then, if that succeeded or was skipped, it adds a fatal Result with the given
        /// code and message id. A failed message box returns its own failure instead.
        /// </summary>
        private Result ShowErrorMessage(int p_iErrorCode, string p_sMessageId)
        {
            Result rReturn = Result.Success;
            if (ServerApplication.Strings != null)
            {
                rReturn += OpenMessageBox("Invalid Reading Cycle", CmdShowMessageBox.MessageBoxType.OK);
            }
            if (rReturn.IsSuccess)
            {
                rReturn += new Result(p_iErrorCode, ResultSeverity.Fatal, p_sMessageId);
            }
            return rReturn;
        }

        /// <summary>
        /// To load task condition when let user edit task.
        /// </summary>
        /// <param name="dynamicGUI"></param>
        /// <returns></returns>
        private Result SetCycleParam(DynamicGUI dynamicGUI)
        {
            // Builds the Reading Cycle box for an existing task from the stored condition, and
            // adds nothing when no condition is stored. Unlike the new-task box it is not marked
            // required, and it is disabled when the stored cycle is empty.
            Result rReturn = Result.Success;
                rReturn = GetExportRunStateValue(m_SVMETEREXPORTTASKCONDITION, out m_WaterMeterExportTaskConditionConfig);

                if (rReturn.IsSuccess && m_WaterMeterExportTaskConditionConfig != null)
                {
                    //fill Reading Cycle in main panel
                    EditBox readingCycleEditBox = new EditBox();
                    readingCycleEditBox.Bind = "ReadingExportRoute.Route.ReadingCycle.Code";
                    readingCycleEditBox.Moniker = "Welririx.MeterManagement.Water.ReadingExportRoute";
                    readingCycleEditBox.MaxLength = 10;
                    readingCycleEditBox.HasPopupButton = true;
                    readingCycleEditBox.LabelTip = "Meter Reading Cycle.";
                    readingCycleEditBox.LabelText = "Reading Cycle";
                    readingCycleEditBox.LabelOffset = 95;
                    readingCycleEditBox.ID = "ebReadingCycle";
                    readingCycleEditBox.Width = 207;
                    readingCycleEditBox.Text = m_WaterMeterExportTaskConditionConfig.MeterReadingCycle;
                    if (m_WaterMeterExportTaskConditionConfig.MeterReadingCycle == null
                        || m_WaterMeterExportTaskConditionConfig.MeterReadingCycle == NullDefault.StringDefault)
                    {
                        readingCycleEditBox.Enabled = false;
                    }

                    rReturn += dynamicGUI.AddEditBox(readingCycleEditBox, (byte)DynamicGUI.ControlAlignment.Vertical, 1);

                }
            return rReturn;
        }

        /// <summary>
        /// To get the meter export task condition from state value. 
        /// </summary>
        /// <returns></returns>
        private Result GetExportRunStateValue(string p_sValueType, out WaterMeterExportTaskCondition p_objStateValue)
        {
            // Always hands back a non-null condition: the stored one when present, otherwise a new
            // empty one together with an error Result. Callers can use the output without a null
            // check but must check the Result.
            Result rReturn = Result.Success;
            WaterMeterExportTaskCondition objCondition = new WaterMeterExportTaskCondition();
            object savedStateValue = GetStateValue(p_sValueType);
            if (savedStateValue != null)
            {
                // The cast throws if the value stored under the key is not a
                // WaterMeterExportTaskCondition.
                objCondition = (WaterMeterExportTaskCondition)savedStateValue;
            }
            else
            {
                rReturn += new Result(this, 0, ResultSeverity.Error, "StateValue NOT FOUND in GetDirectDebitRunStateValue.");
            }
            p_objStateValue = objCondition;
            return rReturn;
        }

        /// <summary>
        /// Set null to readingCycle when makeing a new task for the condition
        /// </summary>
        /// <returns></returns>
        private Result SetTaskCondition()
        {
            // Clears the reading cycle of the working condition and saves the condition back to
            // state; a null working condition yields an error Result instead.
            Result rReturn = Result.Success;
            if (m_WaterMeterExportTaskConditionConfig != null)
            {
                m_WaterMeterExportTaskConditionConfig.MeterReadingCycle = NullDefault.StringDefault;
                this.SaveStateValue(m_SVMETEREXPORTTASKCONDITION, m_WaterMeterExportTaskConditionConfig);
            }
            else
            {
                rReturn += new Result(this, 0, ResultSeverity.Error, "DirectDebitRunConfig is NULL in SetDirectDebitTaskCondition().");
            }
            return rReturn;
        }


        #endregion

        #region Fields
        // Page URL fields
        private string m_METEREXPORTSCHEDULEDTASKCONDITIONAscx = "MeterExportTaskRun.ascx";
        /// <summary>
        /// Working condition shared by the methods above. Each GetExportRunStateValue call replaces
        /// it with the object read from state, so it matches state only right after such a call.
        /// </summary>
        WaterMeterExportTaskCondition m_WaterMeterExportTaskConditionConfig = new WaterMeterExportTaskCondition();

        #endregion
    }
    #endregion
}
