<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ConsolidatedNetPosition.aspx.cs" Inherits="ConsolidatedNetPosition" %>
<%@ Register Src="~/UserControls/FTReportGridUC.ascx" TagName="FTReportGridUC" TagPrefix="uc" %>
<%@ Register Src="~/UserControls/PMUC.ascx" TagName="PMUC" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head>
    <title>Consolidated Net Position</title>
    <%= strCSS %>
</head>
<body>
    <form id="form1" runat="server">
        <uc:PMUC ID="PMUC1" runat="server" />
        <h3>Consolidated Net Position</h3>
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
        <uc:FTReportGridUC ID="FTReportGridUC2" runat="server" />
    </form>
</body>
</html>
