// Stand-in for Ufida.T.SA.DTO.UnitChangeType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class UnitChangeType
    {
        public static dynamic Fixable { get; set; }

        public static dynamic Float { get; set; }
    }
}
