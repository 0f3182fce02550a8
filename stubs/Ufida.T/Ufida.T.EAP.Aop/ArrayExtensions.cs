// Stand-in for Ufida.T.EAP.Aop.ArrayExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public static class ArrayExtensions
    {
        /// <summary>Runs the action on each item of the sequence, in order.</summary>
        public static void ForEach<T>(this System.Collections.Generic.IEnumerable<T> source, System.Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        public static void ForEach(this string[] source, System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }
    }
}
