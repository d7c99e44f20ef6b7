<%@ Control Language="C#" AutoEventWireup="true" CodeFile="PMUC.ascx.cs" Inherits="PMUC" %>
<asp:PlaceHolder ID="phPageMenu" runat="server" />
