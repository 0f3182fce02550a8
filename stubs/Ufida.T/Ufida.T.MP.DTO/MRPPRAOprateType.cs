// Stand-in for Ufida.T.MP.DTO.MRPPRAOprateType, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum MRPPRAOprateType
    {
        ADD,
        Delete
    }
}
