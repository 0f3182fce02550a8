// Stand-in for Ufida.T.EAP.Interface.ISendTimeRule, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface ISendTimeRule
    {
        Ufida.T.SM.MessageCenter.DTO.SendTimeRuleDTO FindById(string idSendTime);
    }
}
