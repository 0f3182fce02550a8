// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.ListExtensions: a grid's column (TongGrid.Columns) by its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public static class ListExtensions
    {
        /// <summary>The column whose ColumnName is p0; null where none is.</summary>
        public static dynamic FromColumnName(this List<dynamic> source, string p0)
        {
            return source.FirstOrDefault(c => c != null && (string)c.GetType().GetProperty("ColumnName")?.GetValue(c) == p0);
        }
    }
}
