<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportRoutePopup" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:SearchGridLayout ID="SearchGridLayout1" runat="server" Title="Route Search">
  <wrx:EditBox ID="ebRouteId" runat="server" LabelText="Route Id" SearchPath="Route.RouteId" />
  <wrx:EditBox ID="ebDescription" runat="server" LabelText="Description" SearchPath="Route.Description" />
  <wrx:EditBox ID="ebCycle" runat="server" LabelText="Cycle" SearchPath="Route.ReadingCycle.Code" /><br />
  <wrx:CheckBox ID="SearchCheck_chkIncludeOutstandingRoutes" runat="server" Text="Include outstanding routes" Enabled="false" />
  <wrx:Grid ID="gridRoute" runat="server" Bind="SearchResults" Moniker="Welririx.MeterManagement.Water.Route" KeyColumn="gcRouteKey">
    <wrx:GridColumn ID="gcRouteKey" runat="server" InternalColumnID="RouteKey" Bind="RouteKey" HideAlways="true" />
    <wrx:GridColumn ID="gcRouteId" runat="server" InternalColumnID="RouteId" Title="Route" Bind="RouteId" />
    <wrx:GridColumn ID="gcDescription" runat="server" InternalColumnID="RouteDescription" Title="Description" Bind="Description" />
    <wrx:GridColumn ID="gcCycle" runat="server" InternalColumnID="RouteCycleCode" Title="Cycle" Bind="ReadingCycle.Code" />
    <wrx:GridColumn ID="gcNextReadingDate" runat="server" InternalColumnID="NextReadingDate" Title="Next Reading" Bind="NextScheduledDateTime" />
    <wrx:GridColumn ID="gcTimeInterval" runat="server" InternalColumnID="TimeInterval" Title="Interval" Bind="TimeInterval" />
    <wrx:GridColumn ID="gcTimeIntervalUnit" runat="server" InternalColumnID="TimeIntervalUnit" Title="Unit" Bind="TimeIntervalUnit" />
    <wrx:GridColumn ID="gcIsOutStanding" runat="server" InternalColumnID="IsOutStanding" Title="Outstanding" Bind="IsOutForActivity" />
  </wrx:Grid>
</wrx:SearchGridLayout>
