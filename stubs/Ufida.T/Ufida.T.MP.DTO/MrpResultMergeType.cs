// Stand-in for Ufida.T.MP.DTO.MrpResultMergeType, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MrpResultMergeType
    {
        public static string CodeOfNone { get; set; }
        public static string CodeOfInventory { get; set; }
        public static string CodeOfSourceVoucher { get; set; }
        public static string CodeOfSourceVoucherDetail { get; set; }
        public static dynamic CodeOfRequirementType { get; set; }
    }
}
