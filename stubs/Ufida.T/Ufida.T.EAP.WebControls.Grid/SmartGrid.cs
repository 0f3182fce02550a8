// Stand-in for Ufida.T.EAP.WebControls.Grid.SmartGrid, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class SmartGrid
    {
        public dynamic Columns { get; set; }
    }
}
