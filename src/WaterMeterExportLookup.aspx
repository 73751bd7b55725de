<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportLookup" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head><title>Lookup Meter Reading Import/Export Schedules</title></head>
<body>
<form id="form1" runat="server">
  <wrx:GroupArea runat="server" Title="Search">
    <wrx:DropDownBox ID="ddScheduleType" runat="server" LabelText="Schedule Type" SelectedValue="Cycle" />
    <wrx:EditBox ID="ebCycle" runat="server" LabelText="Cycle" />
    <wrx:EditBox ID="ebRouteID" runat="server" LabelText="Route ID" HasPopupButton="true" PopupMethod="OnClickPopupRoutes" /><br />
    <wrx:DropDownBox ID="ddbStatus" runat="server" LabelText="Status of Last Run" />
    <wrx:CheckBox ID="chkExOverwrittenRoutes" runat="server" Text="Exclude overwritten routes" />
    <wrx:CheckBox ID="chkDisableAuto" runat="server" Text="Auto scheduling disabled" />
    <wrx:GroupArea runat="server" Title="Schedule Date">
      <wrx:RadioButton ID="rdoEquals" runat="server" GroupName="grpScheduleDate" Text="Equals" Checked="true" Method="OnSelectScheduleDateEqual" />
      <wrx:EditBox ID="ebScheduleDateEquals" runat="server" Format="Date" /><br />
      <wrx:RadioButton ID="rdoDaysAhead" runat="server" GroupName="grpScheduleDate" Text="Days ahead" Method="OnSelectDaysAhead" />
      <wrx:EditBox ID="ebScheduleDateDaysAhead" runat="server" Format="Numeric" Enabled="false" /><br />
      <wrx:RadioButton ID="rdoScheduleDateBetween" runat="server" GroupName="grpScheduleDate" Text="Between" Method="OnSelectScheduleDateBetween" />
      <wrx:SearchRange ID="srScheduleDate" runat="server">
        <wrx:EditBox ID="ebScheduleDateFrom" runat="server" LabelText="From" Format="Date" Enabled="false" />
        <wrx:EditBox ID="ebScheduleDateTo" runat="server" LabelText="To" Format="Date" Enabled="false" />
      </wrx:SearchRange>
    </wrx:GroupArea>
    <wrx:Button ID="btnSearch" runat="server" Text="Search" Method="OnClickReadingExportScheduleSearch" />
    <wrx:Button ID="btnClear" runat="server" Text="Clear" Method="OnClickReadingExportScheduleClear" />
  </wrx:GroupArea>
  <wrx:UserControlContainer ID="uccExportType" runat="server" />
  <wrx:NavigationBar ID="nbReadingExportSchedule" runat="server">
    <wrx:Button ID="btnSelfImport" runat="server" Text="Create Self Import" Method="OnClickCreateSelfImport" />
    <wrx:Button ID="btnImportExportedRoutes" runat="server" Text="Import Exported Routes" Method="OnClickPopupCreateImportSchedule" />
    <wrx:Button ID="nbClose" runat="server" Text="Close" Action="Close" />
  </wrx:NavigationBar>
</form>
</body>
</html>
