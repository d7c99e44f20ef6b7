/*
 * Reads the OMConString and OFConString connection strings from configuration on each access; a
 * missing entry throws NullReferenceException.
 */
using System.Configuration;

namespace FT.GenericBL
{
    public class UserInfo
    {
        public string OMConString
        {
            get { return ConfigurationManager.ConnectionStrings["OMConString"].ConnectionString; }
        }

        public string OFConString
        {
            get { return ConfigurationManager.ConnectionStrings["OFConString"].ConnectionString; }
        }
    }
}
