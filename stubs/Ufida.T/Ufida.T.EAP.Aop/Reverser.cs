// Stand-in for Ufida.T.EAP.Aop.Reverser<T>, which no part holds: compares objects by one named property (ascending unless
// told otherwise), for List.Sort.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Ufida.T.EAP.Aop
{
    public class Reverser<T> : IComparer<T>
    {
        private readonly string propertyName;
        private readonly ReverserInfo.Direction direction;

        public Reverser()
        {
        }

        /// <summary>By the named property of the sample's type, ascending.</summary>
        public Reverser(object p0, string p1)
            : this(p0, p1, ReverserInfo.Direction.ASC)
        {
        }

        public Reverser(object p0, string p1, ReverserInfo.Direction aSC)
        {
            propertyName = p1;
            direction = aSC;
        }

        public int Compare(T x, T y)
        {
            int result = Comparer.Default.Compare(Value(x), Value(y));
            return direction == ReverserInfo.Direction.DESC ? -result : result;
        }

        private object Value(T item)
        {
            if (item == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }
            PropertyInfo property = item.GetType().GetProperty(propertyName);
            return property == null ? null : property.GetValue(item, null);
        }
    }
}
