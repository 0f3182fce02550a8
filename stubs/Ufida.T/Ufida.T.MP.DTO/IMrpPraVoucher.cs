// Stand-in for Ufida.T.MP.DTO.IMrpPraVoucher, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface IMrpPraVoucher
    {
        string ID { get; set; }
        DateTime CreatedTime { get; set; }
    }
}
