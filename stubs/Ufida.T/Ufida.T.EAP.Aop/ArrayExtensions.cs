// Stand-in for Ufida.T.EAP.Aop.ArrayExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public static class ArrayExtensions
    {
        public static void ForEach(this string[] source, System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }
    }
}
