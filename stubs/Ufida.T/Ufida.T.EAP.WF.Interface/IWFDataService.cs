// Stand-in for Ufida.T.EAP.WF.Interface.IWFDataService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WF.Interface
{
    public interface IWFDataService
    {
        object GetStatus(object auditAction);

        object GetAction(object auditAction);
    }
}
