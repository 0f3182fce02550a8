// Stand-in for the stock check voucher's service (ICheckVoucher), which no part holds: the inventory classes that a saved
// check voucher chose are the rows of ST_CheckVoucherInventoryClass.
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.AA.Interface
{
    public class CheckVoucherService : ICheckVoucher
    {
        /// <summary>The inventory classes that the check voucher of the ID chose, in the order they were chosen.</summary>
        public IList<Ufida.T.AA.DTO.CheckVoucherSelectInventoryClassSettingDTO> FindSelectedInventoryClassList(object idCheckVoucher)
        {
            long id;
            var list = new List<Ufida.T.AA.DTO.CheckVoucherSelectInventoryClassSettingDTO>();
            if (!long.TryParse(System.Convert.ToString(idCheckVoucher), out id))
            {
                return list;
            }
            var rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select idInventoryClass from ST_CheckVoucherInventoryClass where idCheckVoucherDTO = @id order by id",
                new Dictionary<string, object> { { "@id", id } }).DataTable.Rows;
            foreach (DataRow row in rows)
            {
                list.Add(new Ufida.T.AA.DTO.CheckVoucherSelectInventoryClassSettingDTO { IDInventoryClass = row["idInventoryClass"] });
            }
            return list;
        }
    }
}
