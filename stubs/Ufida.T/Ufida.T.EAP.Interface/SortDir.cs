// Stand-in for Ufida.T.EAP.Interface.SortDir, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public class SortDir
    {
        public static object Asc { get; set; }
        public static object Desc { get; set; }
        public static object None { get; set; }
        public static object Disabled { get; set; }
    }
}
