// Stand-in for Ufida.T.EAP.Privilege.Interface.IMessageCenterService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IMessageCenterService
    {
        void SendMessage(Ufida.T.EAP.DataStruct.Context.UFMessage msg);

        bool CheckSettings(Ufida.T.EAP.Aop.MessageType email);
    }
}
