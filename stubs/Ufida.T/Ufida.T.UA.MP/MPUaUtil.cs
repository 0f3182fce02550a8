// Stand-in for Ufida.T.UA.MP.MPUaUtil, which no part holds: written from its callers (the BOMs: IBOMService, AA_BOM).
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP
{
    public class MPUaUtil
    {
        public static object GetBomFromDictionary(Dictionary<object, object> bomDictionary, Ufida.T.MP.DTO.ManufactureOrderDetailDTO manufactureOrderDetailDTO, string p2)
        {
            throw new NotImplementedException();
        }

        /// <summary>The line's inventory's enabled BOM, its default one first (AA_BOM, with its child lines), or null; no
        /// free item is kept here, so none must be given.</summary>
        public static Ufida.T.AA.DTO.BOMDTO GetBomByInventoryAndMustInputFreeitem(Ufida.T.MP.DTO.ManufactureOrderDetailDTO manufactureOrderDetailDTO)
        {
            object inventory = manufactureOrderDetailDTO.Inventory == null ? manufactureOrderDetailDTO.Idinventory : manufactureOrderDetailDTO.Inventory.ID;
            object id = inventory == null ? null : Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id from AA_BOM where idinventory = @inventory and coalesce(disabled, 0) = 0 order by isdefaultbom desc, id limit 1",
                new Dictionary<string, object> { { "@inventory", Convert.ToInt64(inventory) } })["id"];
            return id == null ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IBOMService>().FindById(Convert.ToString(id)) as Ufida.T.AA.DTO.BOMDTO;
        }

        public static void SetBomDictionary(ref Dictionary<object, object> bomDictionary, Ufida.T.MP.DTO.ManufactureOrderDetailDTO detail, Ufida.T.AA.DTO.BOMDTO bom, string p3)
        {
            throw new NotImplementedException();
        }

        public static string GetInventoryUnitType(object inventory)
        {
            throw new NotImplementedException();
        }
    }
}
