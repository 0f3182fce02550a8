// Stand-in for Ufida.T.UIP.SM.MessageCenter.IMessageCenterControl, which no part holds: written from its callers.

namespace Ufida.T.UIP.SM.MessageCenter
{
    public interface IMessageCenterControl
    {
    }
}
