namespace Welririx.MeterManagement.Water
{
    public partial class WaterMeterExportInfoViewerMeterDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Welririx.UI.Web.Controls.TabPane tpMeterDetails;
        protected global::Welririx.UI.Web.Controls.TabPage tbpExportedMeters;
        protected global::Welririx.UI.Web.Controls.TabPage tbpExceptionMeters;
    }
}
