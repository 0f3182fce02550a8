// Stand-in for Ufida.T.EAP.DataStruct.Context.MessageAddress, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class MessageAddress
    {
        public MessageAddress()
        {
        }

        public MessageAddress(string userID, string userName, string userID2)
        {
            UserID = userID;
            UserName = userName;
            Address = userID2;
        }

        /// <summary>An address that is only a phone number or mail address.</summary>
        public MessageAddress(string phoneNumber)
        {
            Address = phoneNumber;
        }

        public string UserID { get; set; }

        public string UserName { get; set; }

        public string Address { get; set; }

        /// <summary>The name shown beside the address.</summary>
        public string DisplayName { get; set; }
    }
}
