using System;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public class ErrorLog
    {
        // Appends one line to App_Data/ErrorLog.txt: time, page, method, message and, when asked, the stack trace.
        public static void WriteLog(string strPage, string strMethod, bool bStackTraceStatus, Exception ex)
        {
            string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + strPage + " | " + strMethod + " | " + ex.Message;
            if (bStackTraceStatus)
                strLine += " | " + ex.StackTrace.Replace(Environment.NewLine, " ");
            // Needs a request in progress, since the path comes from HttpContext.Current.
            File.AppendAllText(HttpContext.Current.Server.MapPath("~/App_Data/ErrorLog.txt"), strLine + Environment.NewLine);
        }
    }
}
