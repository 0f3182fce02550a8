// Stand-in for Ufida.T.EAP.Portal.Interface.IPortalSet, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Portal.Interface
{
    public interface IPortalSet
    {
        bool CheckMenuVisibilityByCode(object p0);

        DataTable GetSystemIsShow();

        void UpdateAccInformation(int isUsed);
    }
}
