// Stand-in for Ufida.T.SA.DTO.MBSaleCustomerReturnDetailDTO, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public class MBSaleCustomerReturnDetailDTO
    {
    }
}
