// Stand-in for Ufida.T.MP.DTO.PraComputeVoucherDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class PraComputeVoucherDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
