// Stand-in for Ufida.T.MP.DTO.SourceConditionType, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SourceConditionType
    {
        public static dynamic MutilSourceItem { get; set; }
    }
}
