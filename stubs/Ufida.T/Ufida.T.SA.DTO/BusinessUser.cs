// Stand-in for Ufida.T.SA.DTO.BusinessUser, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public class BusinessUser
    {
    }
}
