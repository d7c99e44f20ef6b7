/*
 * Holds a user's ids and codes; UserInfo hands back a new UserInfo on each read.
 */
using FT.GenericBL;

namespace FT.TradingBL
{
    public class User
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string UserCode { get; set; }
        public string GroupCode { get; set; }

        public UserInfo UserInfo
        {
            get { return new UserInfo(); }
        }
    }
}
