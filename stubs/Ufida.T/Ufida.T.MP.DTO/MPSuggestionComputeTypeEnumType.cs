// Stand-in for Ufida.T.MP.DTO.MPSuggestionComputeTypeEnumType, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum MPSuggestionComputeTypeEnumType
    {
        PerLevelProcessorCode,
        Top2EndLevelProcessorCode,
        EndLevelOnlyProcessorCode,
        NoTopLevelProcessorCode
    }
}
