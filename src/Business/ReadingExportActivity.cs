using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportActivity
    /// <summary>
    /// One run (or rerun) of an export schedule: when it ran, its status and file, and its route details.
    /// </summary>
    public interface IReadingExportActivity : IComponent
    {
        /// <summary>Key of the run; 0 or 1 means no record.</summary>
        int ReadingExportActivityKey { get; set; }

        /// <summary>Key of the export schedule that ran.</summary>
        int ReadingExportScheduleKey { get; set; }

        /// <summary>Status of the run.</summary>
        ReadingExportStatus Status { get; set; }

        /// <summary>True when the run is a rerun.</summary>
        bool RerunFlag { get; set; }

        /// <summary>When the run started.</summary>
        DateTime StartDateTime { get; set; }

        /// <summary>When the run stopped.</summary>
        DateTime StopDateTime { get; set; }

        /// <summary>The export file (when all routes go to one file).</summary>
        string FileName { get; set; }

        /// <summary>Run number of the schedule.</summary>
        int RunNumber { get; set; }

        /// <summary>Rerun number within the run.</summary>
        int RerunNumber { get; set; }

        /// <summary>Who started the run.</summary>
        string AddedBy { get; set; }

        /// <summary>The run's outcome per route.</summary>
        IReadingExportRouteDetailCollection ReadingExportRouteDetails { get; }

        /// <summary>Loads the run whose key is <see cref="ReadingExportActivityKey"/> with its route details.</summary>
        Result LoadByKey();
    }
    #endregion

    #region ReadingExportActivity
    /// <summary>
    /// A run of an export schedule, stored in metermanagement_water.readingexportactivity.
    /// </summary>
    public class ReadingExportActivity : IReadingExportActivity
    {
        /// <summary>Select list of a run (alias a).</summary>
        internal const string m_COLUMNS = "a.readingexportactivitykey, a.readingexportschedulekey, a.status, a.rerunflag, "
            + "a.startdatetime, a.stopdatetime, a.filename, a.runnumber, a.rerunnumber, a.addedby ";

        private ReadingExportRouteDetailCollection m_objRouteDetails = new ReadingExportRouteDetailCollection();

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the run; 0 or 1 means no record.</summary>
        public int ReadingExportActivityKey { get; set; }

        /// <summary>Key of the export schedule that ran.</summary>
        public int ReadingExportScheduleKey { get; set; }

        /// <summary>Status of the run.</summary>
        public ReadingExportStatus Status { get; set; } = ReadingExportStatus.Scheduled;

        /// <summary>True when the run is a rerun.</summary>
        public bool RerunFlag { get; set; }

        /// <summary>When the run started.</summary>
        public DateTime StartDateTime { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>When the run stopped.</summary>
        public DateTime StopDateTime { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>The export file (when all routes go to one file).</summary>
        public string FileName { get; set; } = NullDefault.StringDefault;

        /// <summary>Run number of the schedule.</summary>
        public int RunNumber { get; set; }

        /// <summary>Rerun number within the run.</summary>
        public int RerunNumber { get; set; }

        /// <summary>Who started the run.</summary>
        public string AddedBy { get; set; } = NullDefault.StringDefault;

        /// <summary>The run's outcome per route.</summary>
        public IReadingExportRouteDetailCollection ReadingExportRouteDetails
        {
            get { return m_objRouteDetails; }
        }
        #endregion

        #region Load
        /// <summary>Loads the run whose key is <see cref="ReadingExportActivityKey"/> with its route details.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtActivity;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingExportActivityKey);
            result += DataServices.ExecSQL("SELECT " + m_COLUMNS + "FROM metermanagement_water.readingexportactivity a "
                + "WHERE a.readingexportactivitykey = @key", objParms, out dtActivity);
            if (result.IsSuccess)
            {
                if (dtActivity.Rows.Count > 0)
                {
                    Fill(dtActivity.Rows[0]);
                    m_objRouteDetails.ReadingExportActivity = ReadingExportActivityKey;
                    result += m_objRouteDetails.Load();
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>Takes the run's values from a row selected with <see cref="m_COLUMNS"/>; the route details start empty.</summary>
        internal void Fill(DataRow p_drRow)
        {
            ReadingExportActivityKey = DataValues.ReadInt(p_drRow, "readingexportactivitykey");
            ReadingExportScheduleKey = DataValues.ReadInt(p_drRow, "readingexportschedulekey");
            Status = (ReadingExportStatus)DataValues.ReadInt(p_drRow, "status");
            RerunFlag = DataValues.ReadFlag(p_drRow, "rerunflag");
            StartDateTime = DataValues.ReadDate(p_drRow, "startdatetime");
            StopDateTime = DataValues.ReadDate(p_drRow, "stopdatetime");
            FileName = DataValues.ReadString(p_drRow, "filename");
            RunNumber = DataValues.ReadInt(p_drRow, "runnumber");
            RerunNumber = DataValues.ReadInt(p_drRow, "rerunnumber");
            AddedBy = DataValues.ReadString(p_drRow, "addedby");
            m_objRouteDetails = new ReadingExportRouteDetailCollection();
            m_objRouteDetails.CurrentUser = CurrentUser;
            m_objRouteDetails.ReadingExportActivity = ReadingExportActivityKey;
        }

        /// <summary>Adds a route detail of this run loaded by the schedule.</summary>
        internal void AddRouteDetail(IReadingExportRouteDetail p_objDetail)
        {
            m_objRouteDetails.Add(p_objDetail);
        }
        #endregion
    }
    #endregion
}
