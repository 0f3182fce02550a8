// Stand-in for Ufida.T.EAP.WebControls.Grid.GridButtonInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class GridButtonInfo
    {
        public int IsVisible { get; set; }
    }
}
