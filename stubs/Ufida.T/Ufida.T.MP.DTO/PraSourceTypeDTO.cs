// Stand-in for Ufida.T.MP.DTO.PraSourceTypeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PraSourceTypeDTO
    {
        public string SourceType { get; set; }
    }
}
