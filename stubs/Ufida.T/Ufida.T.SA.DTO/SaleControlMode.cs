// Stand-in for Ufida.T.SA.DTO.SaleControlMode, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public enum SaleControlMode
    {
        Tip,
        Password,
        Mandatory
    }
}
