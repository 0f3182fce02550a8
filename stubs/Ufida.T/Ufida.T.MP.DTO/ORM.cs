// Stand-in for Ufida.T.MP.DTO.ORM, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ORM
    {
        public static string getTableName(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
