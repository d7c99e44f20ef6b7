<%@ Control Language="C#" AutoEventWireup="true" CodeFile="FTReportGridUC.ascx.cs" Inherits="FTReportGridUC" %>
<div>
    <asp:ImageButton ID="imgExport" runat="server" ImageUrl="~/Images/Excel.gif" AlternateText="Export to Excel" OnClick="imgExport_Click" />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:Button ID="btnEmail" runat="server" Text="E-mail" OnClick="btnEmail_Click" />
</div>
<asp:GridView ID="gvReport" runat="server" AutoGenerateColumns="true" ShowFooter="true" OnRowDataBound="gvReport_RowDataBound" />
