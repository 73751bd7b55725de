<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportInfoviewerExportedMetersDetailTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaExportedMeters" runat="server">
  <wrx:Grid ID="gdExportedMeters" runat="server" Bind="ExportedMeters">
  <wrx:GridColumn ID="gcMeterID" runat="server" Title="Meter" Bind="MeterNumber" />
  <wrx:GridColumn ID="gcAccountNo" runat="server" Title="Account" Bind="AccountNumber" Method="OnAccountPop" />
  <wrx:GridColumn ID="gcAddress" runat="server" Title="Address" Bind="Address" />
  <wrx:GridColumn ID="gcRouteID" runat="server" Title="Route" Bind="RouteId" />
  <wrx:GridColumn ID="gcSequenceNo" runat="server" Title="Sequence" Bind="Sequence" />
  <wrx:GridColumn ID="gcMeterReading" runat="server" Title="Reading" Bind="MeterReading" />
  </wrx:Grid>
</wrx:GroupArea>
