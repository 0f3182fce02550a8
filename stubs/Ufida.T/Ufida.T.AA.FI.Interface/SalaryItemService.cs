// Stand-in for the wage module's salary item archive (ISalaryItemService), which no part holds: the items are AA_SalaryItem's
// rows (named SalaryItemDTO in a condition, as the card designer's pages write it; their field lists and conditions are
// their own, run as given). The pages save the items' display order and the four items that the mobile report sums.
using System.Collections.Generic;
using System.Data.SqlClient;
using Ufida.T.EAP.Dal;

namespace Ufida.T.AA.FI.Interface
{
    public class SalaryItemService : ISalaryItemService
    {
        /// <summary>The fields of the items that the condition selects.</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string sqlWhere)
        {
            return DBSessionFactory.getDBSession().findTable("select " + p0 + " from AA_SalaryItem SalaryItemDTO where " + sqlWhere);
        }

        /// <summary>Gives each item of the code its new display order; an empty text (no message) once done.</summary>
        public string SaveItemSequence(List<Ufida.T.EAP.Aop.WageItemNumber> wageItemNameIds)
        {
            foreach (Ufida.T.EAP.Aop.WageItemNumber item in wageItemNameIds)
            {
                DBSessionFactory.getDBSession().executeNonQuery("update AA_SalaryItem set sequencenumber = @number where code = @code",
                    new[] { new SqlParameter("@number", item.ItemNumber), new SqlParameter("@code", item.ItemCode ?? string.Empty) });
            }
            return string.Empty;
        }

        /// <summary>Makes the items given, in their order (or at the index each gives), the mobile report's summed items, with
        /// their titles; the others stop being summed.</summary>
        public object SetMobileSumSalaryItemIndex(List<Ufida.T.AA.FI.DTO.SalaryItemDTO> p0)
        {
            DBSession session = DBSessionFactory.getDBSession();
            session.executeNonQuery("update AA_SalaryItem set ismobiletotalitem = 0, mobiletotalitemindex = null", new SqlParameter[0]);
            for (int i = 0; i < p0.Count; i++)
            {
                session.executeNonQuery("update AA_SalaryItem set ismobiletotalitem = 1, mobiletotalitemindex = @index,"
                    + " mobiletotalitemshowtitle = @title where id = @id", new[]
                    {
                        new SqlParameter("@index", p0[i].MobileTotalItemIndex ?? i + 1),
                        new SqlParameter("@title", (object)p0[i].MobileTotalItemShowTitle ?? System.DBNull.Value),
                        new SqlParameter("@id", System.Convert.ToInt64(p0[i].ID))
                    });
            }
            return true;
        }
    }
}
