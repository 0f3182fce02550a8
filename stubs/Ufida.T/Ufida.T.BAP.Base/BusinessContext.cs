// Stand-in for Ufida.T.BAP.Base.BusinessContext, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base
{
    public class BusinessContext
    {
        public static dynamic Current { get; set; }
    }
}
