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
            throw new NotImplementedException();
        }

        public MessageAddress(string phoneNumber)
        {
            throw new NotImplementedException();
        }
    }
}
