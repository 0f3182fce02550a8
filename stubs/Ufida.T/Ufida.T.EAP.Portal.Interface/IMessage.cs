// Stand-in for Ufida.T.EAP.Portal.Interface.IMessage, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Portal.Interface
{
    public interface IMessage
    {
        string GetCodeByBizCode(string mId);

        string GetMessageTypeByCode(string messageObject);
    }
}
