namespace Welririx.MeterManagement.Water
{
    public partial class WaterMeterExportRoutePopup
    {
        protected global::Welririx.UI.Web.Controls.EditBox ebDescription;
        protected global::Welririx.UI.Web.Controls.EditBox ebCycle;
        protected global::Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        protected global::Welririx.UI.Web.Controls.GridColumn gcRouteId;
        protected global::Welririx.UI.Web.Controls.GridColumn gcDescription;
        protected global::Welririx.UI.Web.Controls.GridColumn gcCycle;
        protected global::Welririx.UI.Web.Controls.Grid gridRoute;
        protected global::Welririx.UI.Web.Controls.EditBox ebRouteId;
    }
}
