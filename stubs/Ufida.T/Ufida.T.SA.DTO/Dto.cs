// Stand-in for Ufida.T.SA.DTO.Dto, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class Dto
    {
        public static dynamic Customer { get; set; }
    }
}
