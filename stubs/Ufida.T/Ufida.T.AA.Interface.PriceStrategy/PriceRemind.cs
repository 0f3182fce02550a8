// Stand-in for Ufida.T.AA.Interface.PriceStrategy.PriceRemind, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class PriceRemind
    {
        public static dynamic None { get; set; }
        public static dynamic Decreased { get; set; }
        public static dynamic Increased { get; set; }
        public static dynamic Nomal { get; set; }
        public static dynamic Up { get; set; }
        public static dynamic Down { get; set; }
    }
}
