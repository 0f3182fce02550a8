// Stand-in for Ufida.T.SCM.Base.SCMAA, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMAA
    {
        public static bool IsIndividualPrice(Ufida.T.AA.DTO.InventoryDTO p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>The account set's native currency, as the currency service gives it.</summary>
        public static Ufida.T.AA.DTO.CurrencyDTO GetNative()
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.ICurrencyService>().GetNative();
        }

        public static bool IsHeaderQuater(object organId)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetInventoryUnitType(Ufida.T.AA.DTO.UnitDTO unit)
        {
            throw new NotImplementedException();
        }

        public static bool IsFixChangeRate(Ufida.T.AA.DTO.UnitDTO unit)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.BusiTypeDTO GetBusiTypeByID(object idBusiType)
        {
            throw new NotImplementedException();
        }

        /// <summary>The business type of the code (AA_BusiType, through the business type service), or null.</summary>
        public static Ufida.T.AA.DTO.BusiTypeDTO GetBusiTypeByCode(string p0)
        {
            System.Data.DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession()
                .findTable("select id from AA_BusiType where code = @code order by id", new System.Collections.Generic.Dictionary<string, object> { { "@code", p0 } }).DataTable;
            return table.Rows.Count == 0 ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SCM.BusinessApplication.IBusiTypeService>().FindById(table.Rows[0][0]);
        }

        public static decimal? GetUnitExchangeRate(Ufida.T.AA.DTO.InventoryDTO inventoryDTO, string mipMutiSourceRelationDTOUint)
        {
            throw new NotImplementedException();
        }
    }
}
