// Stand-in for the platform's base information service (IBaseInfoService), which no part holds: the regions (AA_Region)
// under a parent region, read from the database.
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.UIP.Base
{
    public class BaseInfoService : IBaseInfoService
    {
        /// <summary>The regions (columns ID, Name) whose parent is the region of the ID, by code; none under an ID that isn't a number.</summary>
        public DataTable GetRegionByIdParentId(object p0)
        {
            long idParent;
            if (!long.TryParse(System.Convert.ToString(p0), out idParent))
            {
                return null;
            }
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id as \"ID\", name as \"Name\" from AA_Region where idparent = @idparent order by code",
                new Dictionary<string, object> { { "@idparent", idParent } }).DataTable;
        }
    }
}
