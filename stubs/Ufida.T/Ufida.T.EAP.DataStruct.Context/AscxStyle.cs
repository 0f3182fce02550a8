// Stand-in for Ufida.T.EAP.DataStruct.Context.AscxStyle, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class AscxStyle
    {
        public static AscxStyle Large { get; set; }
        public static AscxStyle Control { get; set; }
    }
}
