// Stand-in for the product's Welririx.Core.BatchProcessing task manager: lists the batch tasks, opens
// the condition screen of a new or a stored meter export task and stores the condition it hands back
// with the task.
using System;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;
using Welririx.Core.ConfigurationNew.Derived.MeterManagement;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.BatchProcessing
{
    #region TaskManagerApplet

    /// <summary>
    /// The task manager: the tasks, a new meter export task, and the condition of a stored one.
    /// </summary>
    public class TaskManagerApplet : VisualApplet, ICodeView
    {
        #region Constants

        /// <summary>The condition screen of the meter export task type.</summary>
        private const string m_CONDITIONAPPLET = "Welririx.MeterManagement.Water.MeterExportTaskApplet";
        private const string m_CONFIG = "MeterManagement";
        private const string m_TASKINPUTS = "WaterMeterExportCreateScheduleInputs";
        private const string m_SVTASKKEY = "TaskKey";
        private const string m_GRID = "grdTasks";
        private const string m_SQLTASKS =
            "SELECT taskkey AS \"gcTaskKey\", taskname AS \"gcTaskName\", tasktype AS \"gcTaskType\" FROM batchprocessing.task ORDER BY taskkey";

        #endregion

        #region View

        /// <summary>Shows the task list.</summary>
        public override Result InitView()
        {
            SetViewTabTitle("Task Manager");
            return SetViewPage("TaskManager");
        }

        /// <summary>The New button and the grid of tasks; a task number opens the task.</summary>
        public void BuildView(Control p_objContainer)
        {
            Grid objGrid = new Grid { ID = m_GRID, KeyColumn = "gcTaskKey" };
            objGrid.Columns.Add(new GridColumn("gcTaskKey", "Task", null) { Method = "OnOpenTask" });
            objGrid.Columns.Add(new GridColumn("gcTaskName", "Name", null));
            objGrid.Columns.Add(new GridColumn("gcTaskType", "Type", null));
            p_objContainer.Controls.Add(new Button { ID = "btnNewMeterExportTask", Text = "New meter export task", Method = "OnNewMeterExportTask" });
            p_objContainer.Controls.Add(objGrid);
        }

        protected override Result InitialLoad()
        {
            return LoadTasks();
        }

        #endregion

        #region Events

        /// <summary>Opens the condition screen for a new meter export task.</summary>
        public Result OnNewMeterExportTask()
        {
            return OpenCondition(new Task { CurrentUser = CurrentUser, TaskKey = 1 });
        }

        /// <summary>Opens the condition screen of the stored task.</summary>
        public Result OnOpenTask(int p_iTaskKey)
        {
            Result result = Result.Success;
            Task objTask = new Task { CurrentUser = CurrentUser, TaskKey = p_iTaskKey };
            result += objTask.LoadByKey();
            if (result.IsSuccess && objTask.IsLoaded)
            {
                if (objTask.TaskType == TaskInput("TaskType"))
                {
                    result += OpenCondition(objTask);
                }
                else
                {
                    result += new Result(this, 1, ResultSeverity.Error, "Task " + p_iTaskKey + " of type " + objTask.TaskType + " has no condition screen.");
                }
            }
            return result;
        }

        /// <summary>
        /// Back from the condition screen: after Save, the condition (its XML) is stored with the
        /// task (a new task is created first, with its schedule); after Cancel nothing is stored.
        /// </summary>
        public Result OnClosedCondition(params object[] p_arResults)
        {
            Result result = Result.Success;
            Task objTask = new Task { CurrentUser = CurrentUser, TaskKey = Converter.CastToInt(GetStateValue(m_SVTASKKEY)) };
            ClearStateValue(m_SVTASKKEY);
            if (p_arResults != null && p_arResults.Length > NullDefault.IntDefault)
            {
                if (objTask.IsNullRec)
                {
                    result += CreateMeterExportTask(objTask);
                }
                if (result.IsSuccess)
                {
                    objTask.TaskConfig = Converter.CastToString(p_arResults[0]);
                    result += objTask.SaveTaskConfig();
                }
            }
            result += LoadTasks();
            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>Creates the condition screen as a child and shows it for the task.</summary>
        private Result OpenCondition(ITask p_objTask)
        {
            Result result = Result.Success;
            VisualApplet objApplet = Create(m_CONDITIONAPPLET, this);
            ICalendarBasedTaskApplet objCondition = objApplet as ICalendarBasedTaskApplet;
            if (objCondition == null)
            {
                result += new Result(this, 1, ResultSeverity.Error, "No condition screen " + m_CONDITIONAPPLET + ".");
            }
            else
            {
                objApplet.OnClose = OnClosedCondition;
                SaveStateValue(m_SVTASKKEY, p_objTask.TaskKey);
                if (p_objTask.IsNullRec)
                {
                    result += objCondition.InitViewEx(null, NullDefault.StringDefault, NullDefault.StringDefault);
                }
                else
                {
                    result += objCondition.InitViewEx(p_objTask.TaskKey, p_objTask.TaskName, p_objTask.TaskConfig, p_objTask.TaskKey);
                }
                Redirect = objApplet.Redirect;
                objApplet.Redirect = null;
            }
            return result;
        }

        /// <summary>Stores a new meter export task (name, type and moniker from the module settings) with its schedule on the default server.</summary>
        private Result CreateMeterExportTask(Task p_objTask)
        {
            p_objTask.TaskName = TaskInput("TaskName");
            p_objTask.TaskType = TaskInput("TaskType");
            p_objTask.Moniker = TaskInput("Moniker");
            Schedule objSchedule = new Schedule { CurrentUser = CurrentUser, Task = p_objTask };
            IServer objServer = BatchManagerConfig.GetDefaultServer(CurrentUser);
            if (objServer != null)
            {
                objSchedule.Server = objServer;
            }
            return objSchedule.SaveSchedule();
        }

        /// <summary>A value of the module settings' export task inputs.</summary>
        private static string TaskInput(string p_sId)
        {
            MeterManagementConfig objConfig = ServerApplication.ConfigContext.GetConfig(m_CONFIG) as MeterManagementConfig;
            EnumConfigElement objInputs = objConfig == null ? null : objConfig.Config.GetEnumElement(m_TASKINPUTS);
            ValueConfigElement objValue = objInputs == null ? null : objInputs.Enums.Find(v => v.ID == p_sId);
            return objValue == null ? NullDefault.StringDefault : Converter.CastToString(objValue.Value);
        }

        /// <summary>Fills the grid with the stored tasks.</summary>
        private Result LoadTasks()
        {
            Result result = Result.Success;
            DataTable dtTasks;
            result += DataServices.ExecSQL(m_SQLTASKS, new DBParameterCollection(), out dtTasks);
            GridState objGrid = GetControlValueContaining(m_GRID) as GridState;
            if (result.IsSuccess && objGrid != null)
            {
                result += objGrid.AddData(dtTasks);
            }
            return result;
        }

        #endregion
    }

    #endregion
}
