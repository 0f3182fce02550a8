// Stand-in for Ufida.T.ME.Interface.IIntegralForGift, which no part holds: written from its callers.
using System;

namespace Ufida.T.ME.Interface
{
    public interface IIntegralForGift
    {
        Ufida.T.EAP.Domains.DTO FindByIdWithOutDetail(string id);
    }
}
