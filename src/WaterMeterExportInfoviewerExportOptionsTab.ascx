<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaCycleExport" runat="server">
<wrx:GroupArea ID="GroupArea1" runat="server" Title="Export File">
  <wrx:EditBox ID="ebExportDirectoryPath" runat="server" LabelText="Export Directory" Bind="ReadingExportSchedule.ExportDirectoryPath" HasPopupButton="true" PopupMethod="OnClickExportDirectoryPath" Width="300" /><br />
  <wrx:DropDownBox ID="ddExportFileTemplate" runat="server" LabelText="Export Template" Bind="ReadingExportSchedule.ExportTemplateFile" /><br />
  <wrx:DropDownBox ID="ddSortByColumns" runat="server" LabelText="Sort By" Bind="ReadingExportSchedule.SortByColumns" /><br />
  <wrx:CheckBox ID="chkConcatenateRoutes" runat="server" Text="Concatenate routes to one file" Bind="ReadingExportSchedule.IsConcatRoutesToOneFile" />
</wrx:GroupArea>
<wrx:GroupArea ID="GroupArea2" runat="server" Title="Codes">
  <wrx:EditBox ID="ebSenderCode" runat="server" LabelText="Sender Code" Bind="ReadingExportSchedule.SenderCode" MaxLength="10" /><br />
  <wrx:EditBox ID="ebReceiverCode" runat="server" LabelText="Receiver Code" Bind="ReadingExportSchedule.ReceiverCode" MaxLength="10" /><br />
  <wrx:EditBox ID="ebPriorNumberOfDays" runat="server" LabelText="Prior Number of Days" Bind="ReadingExportSchedule.DaysBeforeNextReadingDay" Format="Numeric" />
</wrx:GroupArea>
<wrx:GroupArea ID="GroupArea3" runat="server" Title="Exclude Meters">
  <wrx:CheckBox ID="chkExcludeMetersBilled" runat="server" Text="Billed within" Bind="ReadingExportSchedule.IsExcludeBilled" Method="OnMeterCheckChanged" />
  <wrx:EditBox ID="ebExcludeBilledDays" runat="server" Bind="ReadingExportSchedule.ExcludeBilledBeforeDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label1" runat="server" Text="days" /><br />
  <wrx:CheckBox ID="chkExcludeMetersServiceRequest" runat="server" Text="With a service request within" Bind="ReadingExportSchedule.IsExcludeServiceRequest" Method="OnMeterCheckChanged" />
  <wrx:EditBox ID="ebExcludeServiceRequestBeforeDays" runat="server" Bind="ReadingExportSchedule.ExcludeServiceRequestBeforeDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label2" runat="server" Text="days before and" />
  <wrx:EditBox ID="ebExcludeServiceRequestAfterDays" runat="server" Bind="ReadingExportSchedule.ExcludeServiceRequestAfterDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label3" runat="server" Text="days after" /><br />
  <wrx:CheckBox ID="chkExcludeMetersLastReading" runat="server" Text="Read within the last" Bind="ReadingExportSchedule.IsExcludeLastReadMeters" Method="OnMeterCheckChanged" />
  <wrx:EditBox ID="ebExportLastReadingDaysAgo" runat="server" Bind="ReadingExportSchedule.ExcludeLastReadBeforeDays" Format="Numeric" Width="50" />
  <wrx:Label ID="Label4" runat="server" Text="days" />
</wrx:GroupArea>
</wrx:GroupArea>
