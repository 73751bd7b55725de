<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportInfoviewerExceptionMetersDetailTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaExceptionMeters" runat="server">
  <wrx:Grid ID="gdExceptionMeters" runat="server" Bind="ExceptionMeters">
  <wrx:GridColumn ID="gcMeterID" runat="server" Title="Meter" Bind="MeterNumber" />
  <wrx:GridColumn ID="gcAccountNo" runat="server" Title="Account" Bind="AccountNumber" Method="OnAccountPop" />
  <wrx:GridColumn ID="gcAddress" runat="server" Title="Address" Bind="Address" />
  <wrx:GridColumn ID="gcRouteID" runat="server" Title="Route" Bind="RouteId" />
  <wrx:GridColumn ID="gcSequenceNo" runat="server" Title="Sequence" Bind="Sequence" />
  <wrx:GridColumn ID="gcExceptionType" runat="server" Title="Exception" Bind="ExceptionType" />
  <wrx:GridColumn ID="gcErrDesc" runat="server" Title="Reason" Bind="ExceptionDescription" />
  </wrx:Grid>
</wrx:GroupArea>
