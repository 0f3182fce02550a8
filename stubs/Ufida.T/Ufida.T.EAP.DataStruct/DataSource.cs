// Stand-in for Ufida.T.EAP.DataStruct.DataSource, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct
{
    public class DataSource
    {
        public static Ufida.T.EAP.Domains.EnumItem TMoblie { get; set; }

        public static dynamic TWEB { get; set; }
    }
}
