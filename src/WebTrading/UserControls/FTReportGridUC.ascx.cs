/*
 * A reusable report grid control. The hosting page binds a DataTable through BindReportGrid and
 * subscribes to the row, export and email events. The control only forwards its own clicks and row
 * binding to those events, so the page decides what happens. The page then calls ExportReportGrid
 * or EmailReportGrid with the report text already written into a StringWriter.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class FTReportGridUC : System.Web.UI.UserControl
{
    public event EventHandler<GridViewRowEventArgs> gvRowEvent;
    public event EventHandler<ImageClickEventArgs> gvExportEvent;
    public event EventHandler<EventArgs> gvEmailEvent;

    // True when the grid is bound for an Excel file rather than for the screen.
    public bool ExcelClick { get; set; }
    public string EmailSubject { get; set; }

    public GridView ReportGrid
    {
        get { return gvReport; }
    }

    public Unit BorderWidth
    {
        set { gvReport.BorderWidth = value; }
    }

    public void BindReportGrid(DataTable dtReport)
    {
        // The grid CSS class is dropped when binding for Excel, so the exported markup carries no
        // screen styling.
        gvReport.CssClass = ExcelClick ? "" : "grid";
        gvReport.DataSource = dtReport;
        gvReport.DataBind();
    }

    public void ExportReportGrid(StringWriter strWriter, DataTable dtReport, string strFileName)
    {
        // Clearing first drops any page output already buffered, so the download holds only the
        // spreadsheet text.
        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + strFileName + ".xls");
        Response.Write(strWriter.ToString());
        Response.Flush();
        // After flushing, SuppressContent and CompleteRequest keep the rest of the page out of the
        // file without the ThreadAbortException that Response.End raises.
        Response.SuppressContent = true;
        Context.ApplicationInstance.CompleteRequest();
    }

    // Sends as web.config's mailSettings say; Mono's SmtpClient reads only the network part of them itself.
    public void EmailReportGrid(StringWriter strWriter, DataTable dtReport)
    {
        SmtpSection objSmtpSettings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
        SmtpClient objSmtpClient = new SmtpClient();
        objSmtpClient.DeliveryMethod = objSmtpSettings.DeliveryMethod;
        objSmtpClient.PickupDirectoryLocation = objSmtpSettings.SpecifiedPickupDirectory.PickupDirectoryLocation;

        MailMessage objMail = new MailMessage();
        objMail.From = new MailAddress(objSmtpSettings.From);
        // The address is added as typed; an empty or malformed one makes the Add call throw.
        objMail.To.Add(txtEmail.Text);
        objMail.Subject = EmailSubject;
        objMail.Body = strWriter.ToString();
        objMail.IsBodyHtml = true;
        objSmtpClient.Send(objMail);
    }

    protected void gvReport_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Each handler checks for subscribers first, because raising an event with none attached
        // would throw a NullReferenceException.
        if (gvRowEvent != null)
            gvRowEvent(sender, e);
    }

    protected void imgExport_Click(object sender, ImageClickEventArgs e)
    {
        if (gvExportEvent != null)
            gvExportEvent(sender, e);
    }

    protected void btnEmail_Click(object sender, EventArgs e)
    {
        if (gvEmailEvent != null)
            gvEmailEvent(sender, e);
    }
}
