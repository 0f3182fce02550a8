// Stand-in for Ufida.T.EAP.Privilege.Interface.IMIPSourceRelationService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IMIPSourceRelationService
    {
        void ClearTempDataForGenerateOrder(string userID, string p1);
    }
}
