// Stand-in for Ufida.T.AA.Interface.ISettleStyleService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface ISettleStyleService
    {
        Ufida.T.AA.DTO.SettleStyleDTO FindById(object idSettleStyle);

        Ufida.T.AA.DTO.SettleStyleDTO FindFirst(out int recordCount, Ufida.T.AA.DTO.SettleStyleDTO p1, object p2, int p3);
    }
}
