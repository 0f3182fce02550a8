// Stand-in for Ufida.T.EAP.Aop.Reverser<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class Reverser<T>
    {
        public Reverser()
        {
        }

        public Reverser(object p0, string p1)
        {
            throw new NotImplementedException();
        }

        public Reverser(Ufida.T.TUFO.FormReport.DTO.ReportFormulaDTO p0, string p1, object aSC)
        {
            throw new NotImplementedException();
        }
    }
}
