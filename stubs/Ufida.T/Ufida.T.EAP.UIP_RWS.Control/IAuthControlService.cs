// Stand-in for Ufida.T.EAP.UIP_RWS.Control.IAuthControlService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.UIP_RWS.Control
{
    public interface IAuthControlService
    {
        Ufida.T.EAP.Privilege.DTO.RowAuthDTO FindByName(string p0, string productId);
    }
}
