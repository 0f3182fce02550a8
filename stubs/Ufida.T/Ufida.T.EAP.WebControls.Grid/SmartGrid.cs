// Stand-in for Ufida.T.EAP.WebControls.Grid.SmartGrid, which no part holds: written from its callers. The grid as
// its column helpers see it: a TongGrid is one, sharing its columns.
using System;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class SmartGrid
    {
        public dynamic Columns { get; set; }

        /// <summary>The grid's columns, as a SmartGrid: the same list, so that a change to one is a change to the other.</summary>
        public static implicit operator SmartGrid(TongGrid grid)
        {
            return grid == null ? null : new SmartGrid { Columns = grid.Columns };
        }
    }
}
