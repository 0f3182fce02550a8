// Stand-in for Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class ItemLayoutStyle
    {
        public static dynamic Right { get; set; }
        public static dynamic Table { get; set; }
        public static dynamic 靠右对齐 { get; set; }

        public static dynamic ByDefnvcMode { get; set; }
        public static dynamic HTable { get; set; }
        public static dynamic Vertical { get; set; }
        public static dynamic CaptionAndControl { get; set; }

        public static dynamic MultiControlSingleField { get; set; }
        public static dynamic LeftRight { get; set; }
        public static dynamic Block { get; set; }
    }
}
