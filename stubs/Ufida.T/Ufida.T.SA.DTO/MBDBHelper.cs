// Stand-in for Ufida.T.SA.DTO.MBDBHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class MBDBHelper
    {
        public static IList<T> GetEntities<T>(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
