using System;
using System.Web;

namespace FT
{
    public class Utility
    {
        private static string UserAgent
        {
            get { return Convert.ToString(HttpContext.Current.Request.UserAgent); }
        }

        // A phone: an iPhone or any other "Mobile" agent, but not an iPad.
        public static bool IsMobileDevice()
        {
            // Matching is case-sensitive; an iPad agent that contains "Mobile" still counts as not
            // a phone.
            return (UserAgent.Contains("iPhone") || UserAgent.Contains("Mobile")) && !UserAgent.Contains("iPad");
        }

        // A tablet: an iPad, a "Tablet" agent, or Android without "Mobile".
        public static bool IsTabletDevice()
        {
            // Android phones carry "Mobile", so only Android agents without it count as tablets.
            return UserAgent.Contains("iPad") || UserAgent.Contains("Tablet") || (UserAgent.Contains("Android") && !UserAgent.Contains("Mobile"));
        }

        public static string IncludeCSS(string strName)
        {
            return "<link href=\"CSS/" + strName + ".css\" rel=\"stylesheet\" type=\"text/css\" />";
        }
    }
}
