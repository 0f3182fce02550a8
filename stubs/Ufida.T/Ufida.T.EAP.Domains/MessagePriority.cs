// Stand-in for Ufida.T.EAP.Domains.MessagePriority, which no part holds: written from its callers.

namespace Ufida.T.EAP.Domains
{
    public class MessagePriority
    {
    }
}
