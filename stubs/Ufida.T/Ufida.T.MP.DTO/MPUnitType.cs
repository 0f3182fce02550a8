// Stand-in for Ufida.T.MP.DTO.MPUnitType, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum MPUnitType
    {
        FixableUnitTypeId,
        FloatUnitTypeId
    }
}
