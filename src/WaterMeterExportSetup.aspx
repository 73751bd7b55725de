<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportSetup" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head><title>Meter Reading Export Setup</title></head>
<body>
<form id="form1" runat="server">
  <wrx:GroupArea ID="GroupArea1" runat="server">
    <wrx:TabPane ID="tpExportOption" runat="server">
      <wrx:TabPage ID="tPageOptions" runat="server" Title="Options">
        <wrx:UserControlContainer ID="uccMain" runat="server" />
      </wrx:TabPage>
      <wrx:TabPage ID="tPageExceptions" runat="server" Title="Exceptions" Method="OnClickExecptionTab" />
    </wrx:TabPane>
    <wrx:NavigationBar ID="NavBar" runat="server">
      <wrx:Button ID="nbSave" runat="server" Text="Save" Action="Save" />
      <wrx:Button ID="Spacer" runat="server" />
      <wrx:Button ID="nbClose" runat="server" Text="Close" Action="Close" />
    </wrx:NavigationBar>
  </wrx:GroupArea>
</form>
</body>
</html>
