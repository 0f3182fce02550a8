// Stand-in for Ufida.T.MP.DTO.MPSuggestionSource, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MPSuggestionSource
    {
        public static object ResultId { get; set; }
    }
}
