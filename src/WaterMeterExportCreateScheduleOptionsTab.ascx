<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportCreateScheduleOptionsTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="GroupArea1" runat="server" Title="Export File">
  <wrx:EditBox ID="ebExportDirectoryPath" runat="server" LabelText="Export Directory" Bind="ReadingExportSetup.ExportDirectoryPath" HasPopupButton="true" PopupMethod="OnClickExportDirectoryPath" Width="300" /><br />
  <wrx:DropDownBox ID="ddExportFileTemplate" runat="server" LabelText="Export Template" Bind="ReadingExportSetup.ExportTemplateFile" /><br />
  <wrx:DropDownBox ID="ddSortByColumns" runat="server" LabelText="Sort By" Bind="ReadingExportSetup.SortByColumns" /><br />
  <wrx:CheckBox ID="chkConcatenateRoutes" runat="server" Text="Concatenate routes to one file" Bind="ReadingExportSetup.IsConcatRoutesToOneFile" />
</wrx:GroupArea>
<wrx:GroupArea ID="GroupArea2" runat="server" Title="Codes">
  <wrx:EditBox ID="ebSenderCode" runat="server" LabelText="Sender Code" Bind="ReadingExportSetup.SenderCode" MaxLength="10" /><br />
  <wrx:EditBox ID="ebReceiverCode" runat="server" LabelText="Receiver Code" Bind="ReadingExportSetup.ReceiverCode" MaxLength="10" /><br />
  <wrx:EditBox ID="ebPriorNumberOfDays" runat="server" LabelText="Prior Number of Days" Bind="ReadingExportSetup.DaysBeforeNextReadingDay" Format="Numeric" />
</wrx:GroupArea>
<wrx:GroupArea ID="GroupArea3" runat="server" Title="Exclude Meters">
  <wrx:CheckBox ID="chkExcludeMetersBilled" runat="server" Text="Billed within" Bind="ReadingExportSetup.IsExcludeBilled" Method="OnMeterCheckChange" />
  <wrx:EditBox ID="ebExcludeBilledDays" runat="server" Bind="ReadingExportSetup.ExcludeBilledBeforeDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label1" runat="server" Text="days" /><br />
  <wrx:CheckBox ID="chkExcludeMetersServiceRequest" runat="server" Text="With a service request within" Bind="ReadingExportSetup.IsExcludeServiceRequest" Method="OnMeterCheckChange" />
  <wrx:EditBox ID="ebExcludeServiceRequestBeforeDays" runat="server" Bind="ReadingExportSetup.ExcludeServiceRequestBeforeDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label2" runat="server" Text="days before and" />
  <wrx:EditBox ID="ebExcludeServiceRequestAfterDays" runat="server" Bind="ReadingExportSetup.ExcludeServiceRequestAfterDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label3" runat="server" Text="days after" /><br />
  <wrx:CheckBox ID="chkExcludeMetersLastReading" runat="server" Text="Read within the last" Bind="ReadingExportSetup.IsExcludeLastReadMeters" Method="OnMeterCheckChange" />
  <wrx:EditBox ID="ebExportLastReadingDaysAgo" runat="server" Bind="ReadingExportSetup.ExcludeLastReadBeforeDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label4" runat="server" Text="days" />
</wrx:GroupArea>
