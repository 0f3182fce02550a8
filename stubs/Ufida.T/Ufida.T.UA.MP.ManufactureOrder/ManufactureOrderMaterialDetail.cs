// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ManufactureOrderMaterialDetail, which no part holds: the manufacture orders'
// material lines, found by OQL over the kept orders (NewDTOPersister, as ManufactureOrderMaterialDetailDTO).
using System;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ManufactureOrderMaterialDetail
    {
        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().Search(new ManufactureOrderMaterialDetailDTO(), new OqlCommand { WhereOql = whereOql });
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().SearchTable(new ManufactureOrderMaterialDetailDTO(), new OqlCommand { SelectOql = selectedFields, WhereOql = whereOql });
        }

        /// <summary>The material line of the ID, or null.</summary>
        public object FindById(object id)
        {
            return FindList(null, "ManufactureOrderMaterialDetailDTO.ID = '" + System.Convert.ToString(id).Replace("'", "''") + "'").Cast<object>().FirstOrDefault();
        }
    }
}
