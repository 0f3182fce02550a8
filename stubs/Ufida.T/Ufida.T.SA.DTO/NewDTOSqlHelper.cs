// Stand-in for Ufida.T.SA.DTO.NewDTOSqlHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class NewDTOSqlHelper
    {
        public static string getDeepSearchSql(object p0, Ufida.T.EAP.Domains.OqlCommand oql, bool p2)
        {
            throw new NotImplementedException();
        }
    }
}
