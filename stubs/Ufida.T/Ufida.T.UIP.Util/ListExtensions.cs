// Stand-in for Ufida.T.UIP.Util.ListExtensions: a grid's columns (TongGrid.Columns) take a new column by its name and header.
using System;
using System.Collections.Generic;

namespace Ufida.T.UIP.Util
{
    public static class ListExtensions
    {
        /// <summary>Adds a column of the name (p0) with the header (p1).</summary>
        public static void Add(this List<dynamic> source, string p0, string p1)
        {
            source.Add(new Ufida.T.EAP.WebControls.Grid.TongColumn(p0, p1));
        }
    }
}
