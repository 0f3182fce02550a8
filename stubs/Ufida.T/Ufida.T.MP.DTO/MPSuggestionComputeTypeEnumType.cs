// Stand-in for Ufida.T.MP.DTO.MPSuggestionComputeTypeEnumType, which no part holds: the codes of the level modes of a
// planning run (the option's SuggestionType.Code).
namespace Ufida.T.MP.DTO
{
    public static class MPSuggestionComputeTypeEnumType
    {
        public const string PerLevelProcessorCode = "00";
        public const string Top2EndLevelProcessorCode = "01";
        public const string EndLevelOnlyProcessorCode = "02";
        public const string NoTopLevelProcessorCode = "03";
    }
}
