namespace Welririx.MeterManagement.Water
{
    #region ExportType
    /// <summary>
    /// Kind of a reading export. Stored as its number in the setup and schedule tables.
    /// </summary>
    public enum ExportType
    {
        Cycle = 1,
        MeterReading = 2,
        SelfImport = 3,
        ServiceRequestBatch = 4,
        WorkOrder = 5
    }
    #endregion

    #region ReadingExportStatus
    /// <summary>
    /// Status of an export run, stored as its number in ReadingExportActivity.Status and
    /// ReadingExportRouteDetail.Status. The finished outcomes carry two names each: the
    /// infoviewer's (Completed, ProcessCompletedWithErrors, Failed) and the lookup's (Success,
    /// Partial, Failure). The names are declared in the order that makes the value print as the
    /// lookup's name (Success, Partial, Failure) under Mono.
    /// </summary>
    public enum ReadingExportStatus
    {
        All = 0,
        Scheduled = 1,
        Queued = 2,
        Pending = 3,
        Processing = 4,
        Success = 5,
        Completed = 5,
        ProcessCompletedWithErrors = 6,
        Partial = 6,
        Failed = 7,
        Failure = 7,
        Aborting = 8,
        Aborted = 9,
        Cancelled = 10,
        ExportSuccessImportFailure = 11,
        ExportSuccessImportPartial = 12,
        ExportSuccessImportSuccess = 13,
        ExportFailure = 14
    }
    #endregion

    #region TimeUnit
    /// <summary>
    /// Unit of a route's reading interval. Each value is the code letter stored in
    /// Route.TimeIntervalUnit; the applets parse the unit by its name.
    /// </summary>
    public enum TimeUnit
    {
        None = 'N',
        Day = 'D',
        Week = 'W',
        Month = 'M'
    }
    #endregion

    #region WaterMeterManagementApplicationFunctions
    /// <summary>
    /// Function ids of the water meter management screens that are checked by name.
    /// </summary>
    public enum WaterMeterManagementApplicationFunctions
    {
        WATERMETERMANAGEMENTEXPORTLOOKUPLIST = 47358
    }
    #endregion
}
