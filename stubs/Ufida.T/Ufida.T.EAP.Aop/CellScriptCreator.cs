// Stand-in for Ufida.T.EAP.Aop.CellScriptCreator, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CellScriptCreator
    {
        public CellScriptCreator()
        {
        }

        public CellScriptCreator(string importCellName)
        {
            throw new NotImplementedException();
        }

        public string Login()
        {
            throw new NotImplementedException();
        }

        public object S(int p0, int p1, string p2)
        {
            throw new NotImplementedException();
        }

        public dynamic SetRows(int rows, int sheet)
        {
            throw new NotImplementedException();
        }

        public dynamic SetCols(int cols, int sheet)
        {
            throw new NotImplementedException();
        }
    }
}
