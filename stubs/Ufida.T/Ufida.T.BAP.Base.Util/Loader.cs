// Stand-in for Ufida.T.BAP.Base.Util.Loader, which no part holds: written from its callers. It loads as TongPage's Loader does.
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class Loader
    {
        /// <summary>A new object of the named type ("Type, Assembly"); none where the type's assembly can't be had.</summary>
        public static T LoadObjectByType<T>(string p0) where T : class
        {
            return new Ufida.T.BAP.Web.Base.TongPage.ObjectLoader().LoadObjectByType<T>(p0);
        }
    }
}
