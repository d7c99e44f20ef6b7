/*
 * Builds a consolidated net position report page, binding data from Reports.GetConslidatedNetPos
 * into the FTReportGridUC2 grid control and adding a totals footer. Page_Load subscribes to the
 * control's row, export and email events, resolves who the report is for, and binds on the first
 * request. That identity comes from the session when Product is "DIET", from the logged-in user on
 * mobile, and otherwise from the query string checked against GetSessionId. The row handler
 * depends on the header row arriving before data rows: it stores that row in grdRow, and data rows
 * and the footer locate columns through the header cell IDs. The export and email handlers rebind
 * the grid, render it to HTML and pass it to the control.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.HtmlControls; 

using System.Data;
using System.Data.SqlClient;
using System.IO;

using FT.TradingBL;
using FT.GenericBL;

public partial class ConsolidatedNetPosition : FT.BasePage
{
  /// <summary>
  /// Stylesheet include text from IncludeCSS("Grid"); it is protected so the markup-derived page
  /// class can read it.
  /// </summary>
  protected string strCSS = string.Empty;
  /// <summary>
  /// Identity fields filled by GetConsolNetPosParameters or from the logged-in user; strKey is
  /// compared with the GetSessionId result.
  /// </summary>
  protected string strUserId = string.Empty;
  protected string strGroupId = string.Empty;
  protected string strDealerCode = string.Empty;
  protected string strGroupCode = string.Empty;
  /// <summary>
  /// Connection strings taken from the user's UserInfo and passed to GetConslidatedNetPos.
  /// </summary>
  protected string strODINConn = string.Empty;
  protected string strODINFEEDConn = string.Empty;
  protected string strKey = string.Empty;

  /// <summary>
  /// Loaded from SessionManager.GetLoggedinUser only when still null, so later lookups in the same
  /// request reuse it.
  /// </summary>
  FT.TradingBL.User objUser = null;
  FT.GenericBL.UserInfo userinfo;

  // Below Values respective totals :-
  private double dbFreeSettledHolding = 0, dbObligationHolding = 0;
    /// <summary>
    /// Added to for every data row bound during the request and never reset here, so each request's
    /// footer shows the sums of the rows bound in that request.
    /// </summary>
    private double dbTodaysBuying = 0, dbTodaysSelling = 0, dbNetAvailable = 0, dbCurrentValue = 0;

  // Below fields used to get grid column index
  private int iFreeSettledHolding = -1, iObligationHolding = -1, iSellValue = -1;
  /// <summary>
  /// Stay -1 until the header row supplies the matching column; the footer indexes cells with them.
  /// </summary>
  private int iTodaysBuying = -1, iTodaysSelling = -1, iNetAvailable = -1, iCurrentValue = -1;

    protected bool IsTabletRequest = false, IsMobileRequest = false;

  /// <summary>
  /// Header row kept so later data rows can map cell positions to raw column names through its cell
  /// IDs.
  /// </summary>
  private GridViewRow grdRow = null;
    /// <summary>
    /// True only while the export handler runs; it switches two header captions to versions without
    /// an apostrophe.
    /// </summary>
    private bool bExportExcel = false;

  protected void Page_Load(object sender, EventArgs e)
    {
        IsMobileRequest = FT.Utility.IsMobileDevice();
        IsTabletRequest = FT.Utility.IsTabletDevice();

        strCSS = FT.Utility.IncludeCSS("Grid");

      try
      {
          // Event subscriptions are not kept across postbacks, so the handlers are attached on
          // every request, including the postbacks that raise export, email or refresh.
          FTReportGridUC2.gvRowEvent += new EventHandler<GridViewRowEventArgs>(FTReportGridUC2_gvRowEvent);
          FTReportGridUC2.gvExportEvent += new EventHandler<System.Web.UI.ImageClickEventArgs>(FTReportGridUC2_gvExportEvent);
          FTReportGridUC2.gvEmailEvent += new EventHandler<EventArgs>(FTReportGridUC2_gvEmailEvent);

          IsMobileRequest = FT.Utility.IsMobileDevice();

          strCSS = FT.Utility.IncludeCSS("Grid");

          if (IsMobileRequest)
              PMUC1.CreatePageMenu("Reports");

          lblMessage.Text = "";

          // Binding happens here only on the first request; postbacks rebind through the refresh,
          // export or email handlers.
          if (!this.Page.IsPostBack)
            {

                if (Request.QueryString.Count > 0)
                {
                    GetConsolNetPosParameters();

                    if (IsMobileRequest)
                    {
                        // Mobile requests skip the key check and use the logged-in user's
                        // connection.
                        if(objUser == null)
                            objUser = FT.SessionManager.GetLoggedinUser;
                        strODINConn = objUser.UserInfo.OMConString;

                    }
                    else if (FT.iNetNet.CommonMethods.GetSessionId(strUserId, strGroupId, 0) != strKey)
                    {
                        // A key mismatch stops before binding; the finally block then disables
                        // refresh because the message is set.
                        lblMessage.Text = "Key passed is incorrect or blank";
                        return;
                    }
                    else
                    {
                        if (objUser == null)
                            objUser = FT.SessionManager.GetLoggedinUser;
                        strODINConn = objUser.UserInfo.OMConString;
                    }
                }
                else
                {
                    // Without a query string, the user and group come straight from the logged-in
                    // user.
                    objUser = FT.SessionManager.GetLoggedinUser;

                    strUserId = objUser.UserId;
                    strGroupId = objUser.GroupId;

                    strODINConn = objUser.UserInfo.OMConString;
                }


                // BindConsolNetPosition resolves the parameters again itself, so the values set
                // above mainly decide whether this line is reached.
                FTReportGridUC2.BindReportGrid(this.BindConsolNetPosition());
              
            }
      }
      catch (Exception ex)
      {
        FT.GenericBL.ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
      }
        finally
        {
            // lblMessage is cleared near the start of each load, so refresh is disabled only when
            // a key check failed during this request.
            if (lblMessage.Text != "")
                btnRefresh.Enabled = false;
            else
                btnRefresh.Enabled = true;
        }
    }

    /// <summary>
    /// Returns the report table, or null when the key check fails or an exception is logged. It
    /// repeats the parameter and key resolution so it can also be called from postback handlers.
    /// </summary>
    private DataTable BindConsolNetPosition()
  {
    DataTable dataSource = null;
    
    try
    {

      if (Request.QueryString.Count > 0)
      {
        GetConsolNetPosParameters();

        // Same rule as Page_Load: only non-mobile query-string requests must match the key.
        if (!IsMobileRequest && FT.iNetNet.CommonMethods.GetSessionId(strUserId, strGroupId, 0) != strKey)
        {
          lblMessage.Text = "Key passed is incorrect or blank";
          return dataSource;
        }

        if (objUser == null)
          objUser = FT.SessionManager.GetLoggedinUser;
        strODINConn = objUser.UserInfo.OMConString;
        strODINFEEDConn = objUser.UserInfo.OFConString;

      }
            else
            {
                if (objUser == null)
                    objUser = FT.SessionManager.GetLoggedinUser;
                strODINConn = objUser.UserInfo.OMConString;
                strODINFEEDConn = objUser.UserInfo.OFConString;

                strUserId = objUser.UserId;
                strGroupId = objUser.GroupId;

                strDealerCode = objUser.UserCode;
                strGroupCode = objUser.GroupCode;
            }

            // Reached on both paths with the user, group and both connection strings set.
            dataSource = FT.TradingBL.Reports.GetConslidatedNetPos(strODINConn, strODINFEEDConn, strUserId, strGroupId);
    }
    catch (Exception ex)
    {
      FT.GenericBL.ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "BindConsolNetPosition", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
    }

    return dataSource;
  }

  /// <summary>
  /// Chooses one of three identity sources, in priority order: session values for the DIET product,
  /// the logged-in user on mobile, or query-string values. The last two also write UserID into the
  /// session.
  /// </summary>
  private  void GetConsolNetPosParameters()
  {
    try
    {
        if (Convert.ToString(Session["Product"]) == "DIET")
        {
            strUserId = Convert.ToString(Session["UserID"]);
            strGroupId = Convert.ToString(Session["GroupId"]);
            strDealerCode = Convert.ToString(Session["DealerCode"]);
            strGroupCode = Convert.ToString(Session["GroupCode"]);
            strKey = Convert.ToString(Session["SessionID"]);
        }
        else if (IsMobileRequest)
        {
            if (objUser == null)
                objUser = FT.SessionManager.GetLoggedinUser;

            strUserId = objUser.UserId;
            Session["UserID"] = strUserId;

            strGroupId = objUser.GroupId;
            strDealerCode = objUser.UserCode;
            strGroupCode = objUser.GroupCode;
            // Key left empty because mobile callers never compare it.
            strKey = "";
        }
        else
        {
            strUserId = Convert.ToString(Request.QueryString["UserId"]);
            Session["UserID"] = strUserId;
            strGroupId = Convert.ToString(Request.QueryString["GroupId"]);
            strDealerCode = Convert.ToString(Request.QueryString["DealerCode"]);
            strGroupCode = Convert.ToString(Request.QueryString["GroupCode"]);
            strKey = Convert.ToString(Request.QueryString["Key"]);
        }
    }
    catch (Exception ex)
    {
      ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "GetFundsViewParameters", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
    }
  }

  /// <summary>
  /// Handles every grid row. The header must come first, because the data and footer branches read
  /// grdRow and the column indices it sets.
  /// </summary>
  private void FTReportGridUC2_gvRowEvent(object sender, GridViewRowEventArgs e)
  {
    try
    {
      // Hides the first two columns in header, data and footer rows; pager and empty-data rows
      // have a different cell layout.
      if (e.Row.RowType != DataControlRowType.Pager && e.Row.RowType != DataControlRowType.EmptyDataRow)
      {
        e.Row.Cells[0].Visible = false;
        e.Row.Cells[1].Visible = false;
      }

      if (e.Row.RowType == DataControlRowType.Header)
      {
        grdRow = e.Row;
        // IDs are copied from the raw header text before captions are renamed, so the ID checks
        // below still see names such as "nTodayBuying".
        AssignColumnNames();

        for (int iCol = 0; iCol < grdRow.Cells.Count; iCol++)
        {
            if (grdRow.Cells[iCol].Text == "nISINCode")
                e.Row.Cells[iCol].Text = "ISIN";

          if (grdRow.Cells[iCol].Text == "sSymbol")
            e.Row.Cells[iCol].Text = "Scrip Name";

          if (grdRow.Cells[iCol].Text == "nLTP")
            e.Row.Cells[iCol].Text = "LTP";

          if (grdRow.Cells[iCol].Text == "nFreeORSettledHolding")
            e.Row.Cells[iCol].Text = "Free/Settled Holding";

          if (grdRow.Cells[iCol].Text == "nObligationHolding")
            e.Row.Cells[iCol].Text = "Obligation Holding";

          // When exporting, the caption drops the apostrophe.
          if (grdRow.Cells[iCol].Text == "nTodayBuying")
                    if (!bExportExcel)
                        e.Row.Cells[iCol].Text = "Today's Buying";
                    else
                        e.Row.Cells[iCol].Text = "Todays Buying";

            if (grdRow.Cells[iCol].Text == "nTodaySelling")
                if (!bExportExcel)
                    e.Row.Cells[iCol].Text = "Today's Selling";
                else
                    e.Row.Cells[iCol].Text = "Todays Selling";


            if (grdRow.Cells[iCol].Text == "nNetAvailable")
            e.Row.Cells[iCol].Text = "Net Available";

          if (grdRow.Cells[iCol].Text == "nCurrentValue")
            e.Row.Cells[iCol].Text = "Current Value";

          // Column positions recorded from the unchanged IDs for use by the footer.
          if (grdRow.Cells[iCol].ID == "nFreeORSettledHolding")
            iFreeSettledHolding = iCol;

          if (grdRow.Cells[iCol].ID == "nObligationHolding")
            iObligationHolding = iCol;

          if (grdRow.Cells[iCol].ID == "nTodayBuying")
            iTodaysBuying = iCol;

          if (grdRow.Cells[iCol].ID == "nTodaySelling")
            iTodaysSelling = iCol;

          if (grdRow.Cells[iCol].ID == "nNetAvailable")
            iNetAvailable = iCol;

          if (grdRow.Cells[iCol].ID == "nCurrentValue")
            iCurrentValue = iCol;
        }

      }

      else if (e.Row.RowType == DataControlRowType.DataRow)
      {
        GridViewRow row = e.Row;

        // Sums by matching each header cell ID; for example, free/settled cells of 100 and 50 in
        // two rows leave dbFreeSettledHolding at 150.
        for (int iCol = 0; iCol < grdRow.Cells.Count; iCol++)
        {
          if (grdRow.Cells[iCol].ID == "nFreeORSettledHolding")
          {
            dbFreeSettledHolding = dbFreeSettledHolding + Convert.ToDouble(row.Cells[iCol].Text);
          }

          if (grdRow.Cells[iCol].ID == "nObligationHolding")
          {
            dbObligationHolding = dbObligationHolding + Convert.ToDouble(row.Cells[iCol].Text);
          }

          if (grdRow.Cells[iCol].ID == "nTodayBuying")
          {
            dbTodaysBuying = dbTodaysBuying + Convert.ToDouble(row.Cells[iCol].Text);
          }

          if (grdRow.Cells[iCol].ID == "nTodaySelling")
          {
            dbTodaysSelling = dbTodaysSelling + Convert.ToDouble(row.Cells[iCol].Text);
          }

          if (grdRow.Cells[iCol].ID == "nNetAvailable")
          {
            dbNetAvailable = dbNetAvailable + Convert.ToDouble(row.Cells[iCol].Text);
          }

          if (grdRow.Cells[iCol].ID == "nCurrentValue")
          {
            dbCurrentValue = dbCurrentValue + Convert.ToDouble(row.Cells[iCol].Text);
          }
        }

      }
      else if (e.Row.RowType == DataControlRowType.Footer)
      {
        GridViewRow row = e.Row;

        if (IsTabletRequest)
            row.CssClass = "bc5 tc3 bd h25 taL";

        // If a column was absent from the header its index is still -1, so the cell access throws
        // and the remaining footer cells are left unset.
        row.Cells[iFreeSettledHolding].Text = dbFreeSettledHolding.ToString();
        row.Cells[iObligationHolding].Text = dbObligationHolding.ToString();
        row.Cells[iTodaysBuying].Text = dbTodaysBuying.ToString();
        row.Cells[iTodaysSelling].Text = dbTodaysSelling.ToString();
        row.Cells[iNetAvailable].Text = dbNetAvailable.ToString();
        row.Cells[iCurrentValue].Text = dbCurrentValue.ToString();

        row.Cells[iFreeSettledHolding].HorizontalAlign = HorizontalAlign.Right;
        row.Cells[iObligationHolding].HorizontalAlign = HorizontalAlign.Right;
        row.Cells[iTodaysBuying].HorizontalAlign = HorizontalAlign.Right;
        row.Cells[iTodaysSelling].HorizontalAlign = HorizontalAlign.Right;
        row.Cells[iNetAvailable].HorizontalAlign = HorizontalAlign.Right;
        row.Cells[iCurrentValue].HorizontalAlign = HorizontalAlign.Right;

        if (IsTabletRequest)
        {
            row.Cells[iFreeSettledHolding].Style.Add("color", "yellow");
            row.Cells[iObligationHolding].Style.Add("color", "yellow");
            row.Cells[iTodaysBuying].Style.Add("color", "yellow");
            row.Cells[iTodaysSelling].Style.Add("color", "yellow");
            row.Cells[iNetAvailable].Style.Add("color", "yellow");
            row.Cells[iCurrentValue].Style.Add("color", "yellow");
        }
      }
    }
    catch (Exception ex)
    {
      FT.GenericBL.ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "FTReportGridUC1_gvRowEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
    }
  }

  /// <summary>
  /// Rebinds with the export flags set, so header captions and footer totals are produced again. It
  /// then renders the grid to a string and hands it to ExportReportGrid.
  /// </summary>
  private void FTReportGridUC2_gvExportEvent(object sender, System.Web.UI.ImageClickEventArgs e)
  {
        try
        {
            FTReportGridUC2.ExcelClick = true;
            FTReportGridUC2.BorderWidth = 1;
            // Must be set before BindReportGrid, because captions are chosen while the header row
            // is handled.
            bExportExcel = true;
            DataTable objReports = BindConsolNetPosition();
            FTReportGridUC2.BindReportGrid(objReports);

            StringWriter strWriter = new System.IO.StringWriter();
            HtmlTextWriter sHtmlWriter = new HtmlTextWriter(strWriter);
            FTReportGridUC2.ReportGrid.RenderControl(sHtmlWriter);
            FTReportGridUC2.ExportReportGrid(strWriter, objReports, "ConsolidatedNetPosition");
        }
        catch (Exception ex)
        {
            FT.GenericBL.ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "FTReportGridUC1_gvExportEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
        finally
        {
            // Reset even on failure so later bindings use the normal captions.
            bExportExcel = false;
        }
  }

  /// <summary>
  /// Rebinds and renders the grid the same way as export, but leaves bExportExcel false, so
  /// captions keep their apostrophes before EmailReportGrid sends them.
  /// </summary>
  private void FTReportGridUC2_gvEmailEvent(object sender, EventArgs e)
  {
    try
    {
      DataTable objReports = BindConsolNetPosition();
      FTReportGridUC2.BindReportGrid(objReports);

      StringWriter strWriter = new System.IO.StringWriter();
      HtmlTextWriter sHtmlWriter = new HtmlTextWriter(strWriter);
      FTReportGridUC2.ReportGrid.RenderControl(sHtmlWriter);
      FTReportGridUC2.EmailSubject = "Consolidated Net Position";
      FTReportGridUC2.EmailReportGrid(strWriter, objReports);
    }
    catch (Exception ex)
    {
      FT.GenericBL.ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "FTReportGridUC1_gvEmailEvent", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
    }
  }

  /// <summary>
  /// Left empty so RenderControl can render the grid outside the page's server form, which the base
  /// implementation rejects by throwing.
  /// </summary>
  public override void VerifyRenderingInServerForm(Control control)
  {
  }

  /// <summary>
  /// Copies each header cell's text into its ID; the row handler relies on this before it renames
  /// the captions.
  /// </summary>
  private void AssignColumnNames()
  {
    try
    {
      for (int iCol = 0; iCol < grdRow.Cells.Count; iCol++)
      {
        grdRow.Cells[iCol].ID = grdRow.Cells[iCol].Text;
      }
    }
    catch (Exception ex)
    {
      FT.GenericBL.ErrorLog.WriteLog("ConsolidatedNetPosition.aspx", "AssignColumnNames", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
    }
  }
  /// <summary>
  /// Rebinds from current parameters; Page_Load disables this button after a key failure.
  /// </summary>
  protected void btnRefresh_Click(object sender, EventArgs e)
  {
    FTReportGridUC2.BindReportGrid(this.BindConsolNetPosition());
  }
}
