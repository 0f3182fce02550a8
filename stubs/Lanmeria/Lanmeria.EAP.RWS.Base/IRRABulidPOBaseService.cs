// Stand-in for Lanmeria.EAP.RWS.Base.IRRABulidPOBaseService, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public interface IRRABulidPOBaseService
    {
        object FindRule(object p0);

        void SaveRule(object p0);
    }
}
