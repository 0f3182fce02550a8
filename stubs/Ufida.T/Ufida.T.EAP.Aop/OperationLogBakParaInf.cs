// Stand-in for Ufida.T.EAP.Aop.OperationLogBakParaInf, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class OperationLogBakParaInf
    {
        public string KeepDays { get; set; }
        public string BakPath { get; set; }
        public ClearMode ClearMode { get; set; }
    }
}
