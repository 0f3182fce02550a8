// Stand-in for Ufida.T.SA.DTO.MBPreSettle, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public class MBPreSettle
    {
    }
}
