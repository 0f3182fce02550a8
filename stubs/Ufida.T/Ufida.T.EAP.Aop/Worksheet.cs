// Stand-in for Ufida.T.EAP.Aop.Worksheet, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class Worksheet
    {
        public List<dynamic> Cells { get; set; }
    }
}
