// Stand-in for the sibling billing module's route id popup: searches the routes by id,
// description and cycle, lets one be picked and returns its grid state (cell "Route.RouteId").
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// A route search popup. It opens with the caller's cycle in its cycle box and
    /// searches at once; Select returns the grid's state, whose picked row has the cell "Route.RouteId".
    /// </summary>
    public class WaterMeterBillingRouteIdPopupApplet : SearchApplet, ICodeView
    {
        #region Constants
        private const string m_SVCYCLE = "Cycle";
        private const string m_ROUTES = "BillingRoutes";
        private const string m_ROUTEMoniker = "Welririx.MeterManagement.Water.Route";
        private const string m_VIEW = "WaterMeterBillingRouteIdPopup";
        #endregion

        #region InitView
        /// <summary>Opens the search with the cycle to start from (empty for every route).</summary>
        public override Result InitView(object p_objCycle)
        {
            Result result = Result.Success;
            SaveStateValue(m_SVCYCLE, Converter.CastToString(p_objCycle).Trim());
            result += SetViewTabTitle("Route Search");
            result += InitView(false, true, m_VIEW);
            return result;
        }
        #endregion

        #region View
        /// <summary>The search boxes (the cycle box holding the caller's cycle) and the route grid.</summary>
        public void BuildView(Control p_objContainer)
        {
            GroupArea objSearch = new GroupArea { ID = "gaRouteSearch", Title = "Route Search" };
            objSearch.Controls.Add(new EditBox { ID = "ebRouteId", LabelText = "Route Id", SearchPath = "Route.RouteId" });
            objSearch.Controls.Add(new EditBox { ID = "ebDescription", LabelText = "Description", SearchPath = "Route.Description" });
            objSearch.Controls.Add(new EditBox { ID = "ebCycle", LabelText = "Cycle", SearchPath = "Route.ReadingCycle.Code", Text = Converter.CastToString(GetStateValue(m_SVCYCLE)) });
            Grid objGrid = new Grid { ID = "gdBillingRoutes", Bind = m_ROUTES, Moniker = m_ROUTEMoniker, KeyColumn = "gcRouteKey" };
            objGrid.Columns.Add(new GridColumn("gcRouteKey", "Key", "Route.RouteKey") { HideAlways = true });
            objGrid.Columns.Add(new GridColumn("gcRouteId", "Route Id", "Route.RouteId"));
            objGrid.Columns.Add(new GridColumn("gcDescription", "Description", "Route.Description"));
            objGrid.Columns.Add(new GridColumn("gcCycle", "Cycle", "Route.ReadingCycle.Code"));
            objSearch.Controls.Add(objGrid);
            p_objContainer.Controls.Add(objSearch);
        }
        #endregion
    }
}
