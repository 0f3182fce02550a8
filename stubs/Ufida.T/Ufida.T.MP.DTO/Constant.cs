// Stand-in for Ufida.T.MP.DTO.Constant, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class Constant
    {
        public static string MRPVoucherSuggestionMP { get; set; }
        public static string MRPVoucherSuggestionOM { get; set; }
    }
}
