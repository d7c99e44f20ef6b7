<%-- Stand-in for the site's sign-in: puts each query-string value into Session under its own name, then opens the report. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        foreach (string strName in Request.QueryString)
            Session[strName] = Request.QueryString[strName];
        Response.Redirect("~/ConsolidatedNetPosition.aspx");
    }
</script>
