// Stand-in for the portal's message service (IMessage): the pending business of a business code, from the portal's
// configuration (PRTConfigManager); the message types of the message center's rules aren't kept here.
using System;
using System.Linq;

namespace Ufida.T.EAP.Portal.Interface
{
    public class MessageService : IMessage
    {
        /// <summary>The code of the pending business that waits on the business (voucher type) of the code; empty where none does.</summary>
        public string GetCodeByBizCode(string mId)
        {
            var pending = Ufida.T.PRT.UIP.Config.PRTConfigManager.GetPendingBizSection().PendingBizInfos.FirstOrDefault(p => p.BizCode == mId);
            return pending == null ? string.Empty : (string)pending.Code;
        }

        public string GetMessageTypeByCode(string messageObject)
        {
            throw new NotImplementedException();
        }
    }
}
