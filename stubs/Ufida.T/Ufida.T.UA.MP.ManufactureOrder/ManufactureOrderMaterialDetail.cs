// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ManufactureOrderMaterialDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ManufactureOrderMaterialDetail
    {
        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }

        public object FindById(object id)
        {
            throw new NotImplementedException();
        }
    }
}
