// Stand-in for Ufida.T.EAP.Privilege.Interface.IMessageReceivers, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IMessageReceivers
    {
        bool Update(string p0);
    }
}
