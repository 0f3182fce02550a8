// Stand-in for Ufida.T.EAP.Privilege.Interface.IOperationService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IOperationService
    {
        object GetButtons(string voucherId, int p1, bool p2);

        void ResetOperationCache();

        Ufida.T.EAP.Data.UFTable GetOperation(string menuCode, int p1);

        void SetBtnDefaultAction(string menuCode, int p1, string p2, string p3);
    }
}
