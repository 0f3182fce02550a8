// Stand-in for Ufida.T.SA.DTO.UnitType, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public enum UnitType
    {
        Deviation
    }
}
