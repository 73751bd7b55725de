namespace Welririx.MeterManagement.Water
{
    public partial class WaterMeterExportInfoviewerExportedMetersDetailTab
    {
        protected global::Welririx.UI.Web.Controls.GroupArea gaExportedMeters;
        protected global::Welririx.UI.Web.Controls.Grid gdExportedMeters;
        protected global::Welririx.UI.Web.Controls.GridColumn gcMeterID;
        protected global::Welririx.UI.Web.Controls.GridColumn gcAccountNo;
        protected global::Welririx.UI.Web.Controls.GridColumn gcAddress;
        protected global::Welririx.UI.Web.Controls.GridColumn gcPosition;
        protected global::Welririx.UI.Web.Controls.GridColumn gcRouteID;
        protected global::Welririx.UI.Web.Controls.GridColumn gcSequenceNo;
        protected global::Welririx.UI.Web.Controls.GridColumn gcUnitType;
        protected global::Welririx.UI.Web.Controls.GridColumn gcMeterReading;
        protected global::Welririx.UI.Web.Controls.GridColumn gcReaderCode;
        protected global::Welririx.UI.Web.Controls.GridColumn gcIsEstimate;
    }
}
