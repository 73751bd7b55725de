namespace Welririx.MeterManagement.Water
{
    public partial class WaterMeterExportLookupSelfImportTypeTab
    {
        protected global::Welririx.UI.Web.Controls.GroupArea gaReadingImportSelfImportTypeSearchResults;
        protected global::Welririx.UI.Web.Controls.Grid gdReadingImportSelfImportTypeSearchResults;
        protected global::Welririx.UI.Web.Controls.GridColumn gcReadingImportScheduleKey;
        protected global::Welririx.UI.Web.Controls.GridColumn gcImportType;
        protected global::Welririx.UI.Web.Controls.GridColumn gcRerunNumber;
        protected global::Welririx.UI.Web.Controls.GridColumn gcStatus;
        protected global::Welririx.UI.Web.Controls.GridColumn gcFileName;
        protected global::Welririx.UI.Web.Controls.GridColumn gcImportDate;
    }
}
