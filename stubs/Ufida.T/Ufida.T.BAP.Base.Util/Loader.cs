// Stand-in for Ufida.T.BAP.Base.Util.Loader, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class Loader
    {
        public static T LoadObjectByType<T>(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
