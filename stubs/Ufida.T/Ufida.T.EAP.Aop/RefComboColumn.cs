// Stand-in for Ufida.T.EAP.Aop.RefComboColumn, which no part holds: a grid column whose cells choose a reference or an
// enumeration's item (EnumName); written from its callers. Its ReadOnly and Visible are the grid column's.
using System;

namespace Ufida.T.EAP.Aop
{
    public class RefComboColumn : Ufida.T.EAP.WebControls.Grid.TongColumn
    {
        public bool AllowEdit { get; set; }
        public bool AutoAddEnum { get; set; }
        public bool AllowInput { get; set; }
        public string EnumName { get; set; }
    }
}
