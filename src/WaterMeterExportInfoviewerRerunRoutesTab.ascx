<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaStatus" runat="server" Title="Latest Run">
  <wrx:Label ID="lblCurrentStatusValue" runat="server" /><br />
  <wrx:Label ID="lblRunDuration" runat="server" Text="&lt;b&gt;Run Duration:&lt;/b&gt; " /><br />
  <wrx:Label ID="lblFileName" runat="server" Text="&lt;b&gt;File:&lt;/b&gt; " /><br />
  <wrx:Label ID="lblRunCounter" runat="server" Text="&lt;b&gt;Run:&lt;/b&gt;" />
  <wrx:Label ID="lblRerunCounter" runat="server" Text="&lt;b&gt;Rerun:&lt;/b&gt;" /><br />
  <wrx:Label ID="lblExportedMeters" runat="server" />
  <wrx:Label ID="lblExceptionMeters" runat="server" /><br />
  <wrx:EditBox ID="ebScheduleDateTime" runat="server" Format="Date" LabelText="Schedule" />
  <wrx:Button ID="btnReschedule" runat="server" Text="Reschedule" Method="OnRescheduleClick" />
  <wrx:Button ID="btnRerun" runat="server" Text="Rerun" Method="OnRerunClick" />
</wrx:GroupArea>
<wrx:TabPane ID="tpRerunRoutes" runat="server">
  <wrx:TabPage ID="tbpRerunRoutes" runat="server" Title="Routes" Method="OnClickRerunRoutesGridTab" />
</wrx:TabPane>
