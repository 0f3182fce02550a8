// Stand-in for Ufida.T.MP.BE.AAInforHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.BE
{
    public class AAInforHelper
    {
        /// <summary>The voucher type of the code: its row in SM_VoucherType (its id and name) where there is one, else as
        /// SCMVoucherType gives it (its code its ID).</summary>
        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO GetVoucherTypeExt(string p0)
        {
            Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO type = Ufida.T.SCM.Base.SCMVoucherType.GetVoucherType(p0);
            System.Data.DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession()
                .findTable("select id, name from SM_VoucherType where code = @code order by id", new System.Collections.Generic.Dictionary<string, object> { { "@code", p0 } }).DataTable;
            if (table.Rows.Count > 0)
            {
                type.ID = table.Rows[0]["id"];
                type.Name = Convert.ToString(table.Rows[0]["name"]);
            }
            return type;
        }

        /// <summary>The business type of the code (AA_BusiType), or null.</summary>
        public static Ufida.T.AA.DTO.BusiTypeDTO GetBusiTypeExt(string p0)
        {
            return Ufida.T.SCM.Base.SCMAA.GetBusiTypeByCode(p0);
        }

        public static dynamic GetInventoryUnitType(object unit)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.BusiTypeDTO GetBusiType(string idbusinessType)
        {
            throw new NotImplementedException();
        }
    }
}
