// Stand-in for Ufida.T.EAP.Data.UFDataTable, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Data
{
    public class UFDataTable
    {
        public int Count { get; set; }

        public List<UFDataRow> getRows()
        {
            throw new NotImplementedException();
        }

        public List<UFDataRow> getRowsArray()
        {
            throw new NotImplementedException();
        }
    }
}
