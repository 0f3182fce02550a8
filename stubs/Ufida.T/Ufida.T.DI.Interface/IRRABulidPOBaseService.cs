// Stand-in for Ufida.T.DI.Interface.IRRABulidPOBaseService, the replenishment rule service, which no part holds: written from its callers.
using System;

namespace Ufida.T.DI.Interface
{
    public interface IRRABulidPOBaseService
    {
        Ufida.T.EAP.Domains.DTO FindRule(object p0);

        void SaveRule(object p0);
    }
}
