// Stand-in for Ufida.T.SA.DTO.EnumUtil, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class EnumUtil
    {
        public static dynamic EnumService { get; set; }

        public static void InitEnum()
        {
            throw new NotImplementedException();
        }
    }
}
