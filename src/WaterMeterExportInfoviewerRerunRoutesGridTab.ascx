<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:Grid ID="grdRoutes" runat="server" Bind="ReadingExportSchedule.LatestReadingExportActivity.ReadingExportRouteDetails" KeyColumn="gcReadingExportRouteDetailKey">
  <wrx:GridColumn ID="gcReadingExportRouteDetailKey" runat="server" Bind="ReadingExportRouteDetailKey" HideAlways="true" />
  <wrx:GridColumn ID="gcRouteId" runat="server" Title="Route" Bind="Route.RouteId" />
  <wrx:GridColumn ID="gcFileName" runat="server" Title="File" Bind="FileName" />
  <wrx:GridColumn ID="gcStatus" runat="server" Title="Status" Bind="Status" />
  <wrx:GridColumn ID="gcExportedMeters" runat="server" Title="Exported Meters" Bind="ExportedMeters" />
  <wrx:GridColumn ID="gcExceptionMeters" runat="server" Title="Exception Meters" Bind="ExceptionMeters" />
</wrx:Grid>
<wrx:Button ID="btnExportedMeters" runat="server" Text="Exported Meters" Method="OnClickShowLatestActivityRouteBasedExportedMetersDetail" />
<wrx:Button ID="btnExceptionMeters" runat="server" Text="Exception Meters" Method="OnClickShowLatestActivityRouteBasedExceptionMetersDetail" />
