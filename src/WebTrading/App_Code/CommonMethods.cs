using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace FT.iNetNet
{
    public class CommonMethods
    {
        // The key the trading terminal passes in its link: MD5 of user, group, date and the site's SessionKey.
        public static string GetSessionId(string strUserId, string strGroupId, int iDays)
        {
            // iDays shifts the server's local date: 0 gives today's key, -1 yesterday's.
            string strSource = strUserId + strGroupId + DateTime.Today.AddDays(iDays).ToString("yyyyMMdd") + ConfigurationManager.AppSettings["SessionKey"];
            byte[] arrHash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strSource));
            // The 16-byte hash becomes 32 lowercase hex characters once the dashes are removed.
            return BitConverter.ToString(arrHash).Replace("-", "").ToLower();
        }
    }
}
