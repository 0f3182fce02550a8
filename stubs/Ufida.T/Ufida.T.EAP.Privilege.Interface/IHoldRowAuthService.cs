// Stand-in for Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IHoldRowAuthService
    {
        bool IsHasVoucherByMaker(string userID);

        bool? IsHasVoucherUnAuditByMaker(string userID);
    }
}
