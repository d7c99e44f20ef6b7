/*
 * Rebuilds the signed-in user from session values on each read, returning a new User object every
 * time rather than caching one.
 */
using System;
using System.Web;
using FT.TradingBL;

namespace FT
{
    public class SessionManager
    {
        // The user signed in to this session, or null when no UserID is in it.
        public static User GetLoggedinUser
        {
            get
            {
                System.Web.SessionState.HttpSessionState objSession = HttpContext.Current.Session;
                // An empty or missing UserID counts as signed out; the other keys go through
                // Convert.ToString, so a missing one becomes an empty string.
                if (string.IsNullOrEmpty(Convert.ToString(objSession["UserID"])))
                    return null;

                User objUser = new User();
                objUser.UserId = Convert.ToString(objSession["UserID"]);
                objUser.GroupId = Convert.ToString(objSession["GroupId"]);
                objUser.UserCode = Convert.ToString(objSession["DealerCode"]);
                objUser.GroupCode = Convert.ToString(objSession["GroupCode"]);
                return objUser;
            }
        }
    }
}
