// Stand-in for Ufida.T.EAP.Aop.RefComboColumn, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class RefComboColumn : Ufida.T.EAP.WebControls.Grid.TongColumn
    {
        public bool ReadOnly { get; set; }
        public bool AllowEdit { get; set; }
        public bool AutoAddEnum { get; set; }
        public bool AllowInput { get; set; }
        public bool Visible { get; set; }
    }
}
