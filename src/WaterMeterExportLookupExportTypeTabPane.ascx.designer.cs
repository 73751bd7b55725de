namespace Welririx.MeterManagement.Water
{
    public partial class WaterMeterExportLookupExportTypeTabPane
    {
        protected global::Welririx.UI.Web.Controls.TabPane tpReadingExportType;
        protected global::Welririx.UI.Web.Controls.TabPage tpgCycle;
        protected global::Welririx.UI.Web.Controls.TabPage tpgServiceRequest;
        protected global::Welririx.UI.Web.Controls.TabPage tpgWorkOrder;
        protected global::Welririx.UI.Web.Controls.TabPage tpgNewMeters;
    }
}
