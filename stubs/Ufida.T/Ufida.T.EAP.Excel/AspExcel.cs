// Stand-in for Ufida.T.EAP.Excel.AspExcel, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Excel
{
    public class AspExcel
    {
        public Ufida.T.EAP.Aop.Worksheet AddSheet(string sheetName)
        {
            throw new NotImplementedException();
        }

        public void Save(string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
