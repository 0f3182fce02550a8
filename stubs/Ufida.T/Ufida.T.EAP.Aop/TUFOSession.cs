// Stand-in for Ufida.T.EAP.Aop.TUFOSession, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class TUFOSession
    {
        public List<Ufida.T.TUFO.FormReport.DTO.ReportDataDTO> this[string name]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void Remove(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
