using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.MeterManagement;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportSetup
    /// <summary>
    /// The export setup: where and how export files are written and which meters are left out.
    /// Every new export schedule copies these options.
    /// </summary>
    public interface IReadingExportSetup : IComponent
    {
        /// <summary>Key of the setup; 0 or 1 means not stored yet.</summary>
        int ReadingExportSetupKey { get; set; }

        /// <summary>Kind of export the setup is for.</summary>
        ExportType ExportType { get; set; }

        /// <summary>Folder the export files are written to.</summary>
        string ExportDirectoryPath { get; set; }

        /// <summary>Template of the export file (a value of the ExportTemplate setting).</summary>
        string ExportTemplateFile { get; set; }

        /// <summary>Sender code written to the export file.</summary>
        string SenderCode { get; set; }

        /// <summary>Receiver code written to the export file.</summary>
        string ReceiverCode { get; set; }

        /// <summary>Sort order of the exported meters (a value of the SortByColumns setting).</summary>
        string SortByColumns { get; set; }

        /// <summary>Days before a route's next reading date that the export runs.</summary>
        int DaysBeforeNextReadingDay { get; set; }

        /// <summary>All routes of a run go to one file.</summary>
        bool IsConcatRoutesToOneFile { get; set; }

        /// <summary>Routes that are out for activity may be exported.</summary>
        bool IsAllowOutstandingRoutes { get; set; }

        /// <summary>An earlier version of the export file is deleted.</summary>
        bool IsDeletePreviousFileVersion { get; set; }

        /// <summary>Export files are archived.</summary>
        bool IsFileArchivedFlag { get; set; }

        /// <summary>Meters billed within <see cref="ExcludeBilledBeforeDays"/> days are left out.</summary>
        bool IsExcludeBilled { get; set; }

        /// <summary>Days for <see cref="IsExcludeBilled"/>.</summary>
        int ExcludeBilledBeforeDays { get; set; }

        /// <summary>Meters with a service request in the days around the run are left out.</summary>
        bool IsExcludeServiceRequest { get; set; }

        /// <summary>Days before the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        int ExcludeServiceRequestBeforeDays { get; set; }

        /// <summary>Days after the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        int ExcludeServiceRequestAfterDays { get; set; }

        /// <summary>Meters read within <see cref="ExcludeLastReadBeforeDays"/> days are left out.</summary>
        bool IsExcludeLastReadMeters { get; set; }

        /// <summary>Days for <see cref="IsExcludeLastReadMeters"/>.</summary>
        int ExcludeLastReadBeforeDays { get; set; }

        /// <summary>Newly installed meters are left out.</summary>
        bool IsExcludeNewMeters { get; set; }

        /// <summary>Meters without usage are left out.</summary>
        bool IsExcludeMetersWithZeroUsage { get; set; }

        /// <summary>Meters whose last reading is zero are left out.</summary>
        bool IsExcludeMetersWithZeroReading { get; set; }

        /// <summary>Meters without an account are left out.</summary>
        bool IsExcludeMetersWithoutAccount { get; set; }

        /// <summary>Meters that were exceptions before are left out.</summary>
        bool IsExcludeExceptionMeters { get; set; }

        /// <summary>Stores the setup as a new record and sets its key.</summary>
        Result CreateReadingExportSetup();

        /// <summary>Stores the setup's values in its record.</summary>
        Result ModifyReadingExportSetup();

        /// <summary>
        /// Fills the table (allocated when null) with the entries of a list of the module settings:
        /// key = shown text, value = stored value.
        /// </summary>
        Result GetConfigItems(string p_sNode, ref Hashtable p_htItems);

        /// <summary>Copies every value of the other setup, its key too.</summary>
        Result CopyFrom(IReadingExportSetup p_objSource);

        /// <summary>Copies every value of the other setup; its key only when p_bCopyKey is true.</summary>
        Result CopyFrom(IReadingExportSetup p_objSource, bool p_bCopyKey, bool p_bOption2, bool p_bOption3, bool p_bOption4);
    }
    #endregion

    #region ReadingExportSetup
    /// <summary>
    /// The export setup, stored in metermanagement_water.readingexportsetup.
    /// </summary>
    public class ReadingExportSetup : IReadingExportSetup
    {
        private const string m_TABLE = "metermanagement_water.readingexportsetup";
        private const string m_CONFIG = "MeterManagement";

        /// <summary>The stored columns, in the order of <see cref="AddValueParameters"/>.</summary>
        internal const string m_COLUMNS = "exporttype, exportdirectorypath, exporttemplatefile, sendercode, receivercode, sortbycolumns, "
            + "daysbeforenextreadingday, isconcatroutestoonefile, isallowoutstandingroutes, isdeletepreviousfileversion, isfilearchivedflag, "
            + "isexcludebilled, excludebilledbeforedays, isexcludeservicerequest, excludeservicerequestbeforedays, excludeservicerequestafterdays, "
            + "isexcludelastreadmeters, excludelastreadbeforedays, isexcludenewmeters, isexcludemeterswithzerousage, "
            + "isexcludemeterswithzeroreading, isexcludemeterswithoutaccount, isexcludeexceptionmeters";

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the setup; 0 or 1 means not stored yet.</summary>
        public int ReadingExportSetupKey { get; set; }

        /// <summary>Kind of export the setup is for.</summary>
        public ExportType ExportType { get; set; } = ExportType.MeterReading;

        /// <summary>Folder the export files are written to.</summary>
        public string ExportDirectoryPath { get; set; } = NullDefault.StringDefault;

        /// <summary>Template of the export file (a value of the ExportTemplate setting).</summary>
        public string ExportTemplateFile { get; set; } = NullDefault.StringDefault;

        /// <summary>Sender code written to the export file.</summary>
        public string SenderCode { get; set; } = NullDefault.StringDefault;

        /// <summary>Receiver code written to the export file.</summary>
        public string ReceiverCode { get; set; } = NullDefault.StringDefault;

        /// <summary>Sort order of the exported meters (a value of the SortByColumns setting).</summary>
        public string SortByColumns { get; set; } = NullDefault.StringDefault;

        /// <summary>Days before a route's next reading date that the export runs.</summary>
        public int DaysBeforeNextReadingDay { get; set; }

        /// <summary>All routes of a run go to one file.</summary>
        public bool IsConcatRoutesToOneFile { get; set; }

        /// <summary>Routes that are out for activity may be exported.</summary>
        public bool IsAllowOutstandingRoutes { get; set; }

        /// <summary>An earlier version of the export file is deleted.</summary>
        public bool IsDeletePreviousFileVersion { get; set; }

        /// <summary>Export files are archived.</summary>
        public bool IsFileArchivedFlag { get; set; }

        /// <summary>Meters billed within <see cref="ExcludeBilledBeforeDays"/> days are left out.</summary>
        public bool IsExcludeBilled { get; set; }

        /// <summary>Days for <see cref="IsExcludeBilled"/>.</summary>
        public int ExcludeBilledBeforeDays { get; set; }

        /// <summary>Meters with a service request in the days around the run are left out.</summary>
        public bool IsExcludeServiceRequest { get; set; }

        /// <summary>Days before the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        public int ExcludeServiceRequestBeforeDays { get; set; }

        /// <summary>Days after the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        public int ExcludeServiceRequestAfterDays { get; set; }

        /// <summary>Meters read within <see cref="ExcludeLastReadBeforeDays"/> days are left out.</summary>
        public bool IsExcludeLastReadMeters { get; set; }

        /// <summary>Days for <see cref="IsExcludeLastReadMeters"/>.</summary>
        public int ExcludeLastReadBeforeDays { get; set; }

        /// <summary>Newly installed meters are left out.</summary>
        public bool IsExcludeNewMeters { get; set; }

        /// <summary>Meters without usage are left out.</summary>
        public bool IsExcludeMetersWithZeroUsage { get; set; }

        /// <summary>Meters whose last reading is zero are left out.</summary>
        public bool IsExcludeMetersWithZeroReading { get; set; }

        /// <summary>Meters without an account are left out.</summary>
        public bool IsExcludeMetersWithoutAccount { get; set; }

        /// <summary>Meters that were exceptions before are left out.</summary>
        public bool IsExcludeExceptionMeters { get; set; }
        #endregion

        #region Create and modify
        /// <summary>Stores the setup as a new record and sets its key.</summary>
        public Result CreateReadingExportSetup()
        {
            Result result = Result.Success;
            DataTable dtKey;
            DBParameterCollection objParms = new DBParameterCollection();
            AddValueParameters(objParms);
            result += DataServices.ExecSQL("INSERT INTO " + m_TABLE + " (" + m_COLUMNS + ") VALUES (" + ValueParameterList() + ") "
                + "RETURNING readingexportsetupkey", objParms, out dtKey);
            if (result.IsSuccess)
            {
                ReadingExportSetupKey = DataValues.ReadInt(dtKey.Rows[0], "readingexportsetupkey");
            }
            return result;
        }

        /// <summary>Stores the setup's values in its record.</summary>
        public Result ModifyReadingExportSetup()
        {
            Result result = Result.Success;
            DataTable dtUpdate;
            DBParameterCollection objParms = new DBParameterCollection();
            AddValueParameters(objParms);
            objParms.Add("@key", ReadingExportSetupKey);
            string[] arColumns = m_COLUMNS.Split(',');
            string[] arParameters = ValueParameterList().Split(',');
            string sSet = NullDefault.StringDefault;
            for (int iColumn = 0; iColumn < arColumns.Length; iColumn++)
            {
                sSet += (iColumn > 0 ? ", " : NullDefault.StringDefault) + arColumns[iColumn].Trim() + " = " + arParameters[iColumn].Trim();
            }
            result += DataServices.ExecSQL("UPDATE " + m_TABLE + " SET " + sSet + " WHERE readingexportsetupkey = @key RETURNING readingexportsetupkey",
                objParms, out dtUpdate);
            if (result.IsSuccess && dtUpdate.Rows.Count == 0)
            {
                result += new Result(this, 1, ResultSeverity.Error, "Reading export setup " + ReadingExportSetupKey + " NOT FOUND in ModifyReadingExportSetup().");
            }
            return result;
        }

        /// <summary>The parameters of <see cref="m_COLUMNS"/>, named @p0, @p1, ...</summary>
        private static string ValueParameterList()
        {
            string sList = NullDefault.StringDefault;
            int iCount = m_COLUMNS.Split(',').Length;
            for (int iParameter = 0; iParameter < iCount; iParameter++)
            {
                sList += (iParameter > 0 ? ", " : NullDefault.StringDefault) + "@p" + iParameter;
            }
            return sList;
        }

        /// <summary>Adds the values of <see cref="m_COLUMNS"/> as @p0, @p1, ...</summary>
        private void AddValueParameters(DBParameterCollection p_objParms)
        {
            object[] arValues = new object[]
            {
                (int)ExportType, DataValues.DbString(ExportDirectoryPath), DataValues.DbString(ExportTemplateFile),
                DataValues.DbString(SenderCode), DataValues.DbString(ReceiverCode), DataValues.DbString(SortByColumns),
                DaysBeforeNextReadingDay, DataValues.YesNo(IsConcatRoutesToOneFile), DataValues.YesNo(IsAllowOutstandingRoutes),
                DataValues.YesNo(IsDeletePreviousFileVersion), DataValues.YesNo(IsFileArchivedFlag),
                DataValues.YesNo(IsExcludeBilled), ExcludeBilledBeforeDays, DataValues.YesNo(IsExcludeServiceRequest),
                ExcludeServiceRequestBeforeDays, ExcludeServiceRequestAfterDays,
                DataValues.YesNo(IsExcludeLastReadMeters), ExcludeLastReadBeforeDays, DataValues.YesNo(IsExcludeNewMeters),
                DataValues.YesNo(IsExcludeMetersWithZeroUsage), DataValues.YesNo(IsExcludeMetersWithZeroReading),
                DataValues.YesNo(IsExcludeMetersWithoutAccount), DataValues.YesNo(IsExcludeExceptionMeters)
            };
            for (int iValue = 0; iValue < arValues.Length; iValue++)
            {
                p_objParms.Add("@p" + iValue, arValues[iValue]);
            }
        }
        #endregion

        #region Load
        /// <summary>Takes the setup's values from a row of the setup table.</summary>
        internal void Fill(DataRow p_drRow)
        {
            ReadingExportSetupKey = DataValues.ReadInt(p_drRow, "readingexportsetupkey");
            ExportType = (ExportType)DataValues.ReadInt(p_drRow, "exporttype");
            ExportDirectoryPath = DataValues.ReadString(p_drRow, "exportdirectorypath");
            ExportTemplateFile = DataValues.ReadString(p_drRow, "exporttemplatefile");
            SenderCode = DataValues.ReadString(p_drRow, "sendercode");
            ReceiverCode = DataValues.ReadString(p_drRow, "receivercode");
            SortByColumns = DataValues.ReadString(p_drRow, "sortbycolumns");
            DaysBeforeNextReadingDay = DataValues.ReadInt(p_drRow, "daysbeforenextreadingday");
            IsConcatRoutesToOneFile = DataValues.ReadFlag(p_drRow, "isconcatroutestoonefile");
            IsAllowOutstandingRoutes = DataValues.ReadFlag(p_drRow, "isallowoutstandingroutes");
            IsDeletePreviousFileVersion = DataValues.ReadFlag(p_drRow, "isdeletepreviousfileversion");
            IsFileArchivedFlag = DataValues.ReadFlag(p_drRow, "isfilearchivedflag");
            IsExcludeBilled = DataValues.ReadFlag(p_drRow, "isexcludebilled");
            ExcludeBilledBeforeDays = DataValues.ReadInt(p_drRow, "excludebilledbeforedays");
            IsExcludeServiceRequest = DataValues.ReadFlag(p_drRow, "isexcludeservicerequest");
            ExcludeServiceRequestBeforeDays = DataValues.ReadInt(p_drRow, "excludeservicerequestbeforedays");
            ExcludeServiceRequestAfterDays = DataValues.ReadInt(p_drRow, "excludeservicerequestafterdays");
            IsExcludeLastReadMeters = DataValues.ReadFlag(p_drRow, "isexcludelastreadmeters");
            ExcludeLastReadBeforeDays = DataValues.ReadInt(p_drRow, "excludelastreadbeforedays");
            IsExcludeNewMeters = DataValues.ReadFlag(p_drRow, "isexcludenewmeters");
            IsExcludeMetersWithZeroUsage = DataValues.ReadFlag(p_drRow, "isexcludemeterswithzerousage");
            IsExcludeMetersWithZeroReading = DataValues.ReadFlag(p_drRow, "isexcludemeterswithzeroreading");
            IsExcludeMetersWithoutAccount = DataValues.ReadFlag(p_drRow, "isexcludemeterswithoutaccount");
            IsExcludeExceptionMeters = DataValues.ReadFlag(p_drRow, "isexcludeexceptionmeters");
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Fills the table (allocated when null) with the entries of a list of the module settings:
        /// key = shown text (ID), value = stored value.
        /// </summary>
        public Result GetConfigItems(string p_sNode, ref Hashtable p_htItems)
        {
            Result result = Result.Success;
            if (p_htItems == null)
            {
                p_htItems = new Hashtable();
            }
            MeterManagementConfig objConfig = ServerApplication.ConfigContext.GetConfig(m_CONFIG) as MeterManagementConfig;
            if (objConfig != null)
            {
                EnumConfigElement objElement = objConfig.Config.GetEnumElement(p_sNode);
                if (objElement != null)
                {
                    foreach (ValueConfigElement objValue in objElement.Enums)
                    {
                        p_htItems[objValue.ID] = objValue.Value;
                    }
                }
                else
                {
                    result += new Result(this, 1, ResultSeverity.Error, "Setting " + p_sNode + " NOT FOUND in GetConfigItems().");
                }
            }
            else
            {
                result += new Result(this, 1, ResultSeverity.Error, "Configuration " + m_CONFIG + " NOT FOUND in GetConfigItems().");
            }
            return result;
        }
        #endregion

        #region CopyFrom
        /// <summary>Copies every value of the other setup, its key too.</summary>
        public Result CopyFrom(IReadingExportSetup p_objSource)
        {
            return CopyFrom(p_objSource, true, false, false, false);
        }

        /// <summary>
        /// Copies every value of the other setup; its key only when p_bCopyKey is true. The other
        /// three options of the product's copy have nothing to act on here: a setup has no child
        /// records.
        /// </summary>
        public Result CopyFrom(IReadingExportSetup p_objSource, bool p_bCopyKey, bool p_bOption2, bool p_bOption3, bool p_bOption4)
        {
            Result result = Result.Success;
            if (p_objSource != null)
            {
                if (p_bCopyKey)
                {
                    ReadingExportSetupKey = p_objSource.ReadingExportSetupKey;
                }
                ExportType = p_objSource.ExportType;
                ExportDirectoryPath = p_objSource.ExportDirectoryPath;
                ExportTemplateFile = p_objSource.ExportTemplateFile;
                SenderCode = p_objSource.SenderCode;
                ReceiverCode = p_objSource.ReceiverCode;
                SortByColumns = p_objSource.SortByColumns;
                DaysBeforeNextReadingDay = p_objSource.DaysBeforeNextReadingDay;
                IsConcatRoutesToOneFile = p_objSource.IsConcatRoutesToOneFile;
                IsAllowOutstandingRoutes = p_objSource.IsAllowOutstandingRoutes;
                IsDeletePreviousFileVersion = p_objSource.IsDeletePreviousFileVersion;
                IsFileArchivedFlag = p_objSource.IsFileArchivedFlag;
                IsExcludeBilled = p_objSource.IsExcludeBilled;
                ExcludeBilledBeforeDays = p_objSource.ExcludeBilledBeforeDays;
                IsExcludeServiceRequest = p_objSource.IsExcludeServiceRequest;
                ExcludeServiceRequestBeforeDays = p_objSource.ExcludeServiceRequestBeforeDays;
                ExcludeServiceRequestAfterDays = p_objSource.ExcludeServiceRequestAfterDays;
                IsExcludeLastReadMeters = p_objSource.IsExcludeLastReadMeters;
                ExcludeLastReadBeforeDays = p_objSource.ExcludeLastReadBeforeDays;
                IsExcludeNewMeters = p_objSource.IsExcludeNewMeters;
                IsExcludeMetersWithZeroUsage = p_objSource.IsExcludeMetersWithZeroUsage;
                IsExcludeMetersWithZeroReading = p_objSource.IsExcludeMetersWithZeroReading;
                IsExcludeMetersWithoutAccount = p_objSource.IsExcludeMetersWithoutAccount;
                IsExcludeExceptionMeters = p_objSource.IsExcludeExceptionMeters;
            }
            else
            {
                result += new Result(this, 1, ResultSeverity.Error, "Source setup is NULL in CopyFrom().");
            }
            return result;
        }
        #endregion
    }
    #endregion
}
