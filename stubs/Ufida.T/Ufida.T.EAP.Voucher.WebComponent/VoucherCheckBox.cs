// Stand-in for the voucher's check box label control, which no part holds: System.Web's check box (as TSystem's), whose
// Value is its state, as the pages set and read a label control's Value (true or false, or its text).
using System;

namespace Ufida.T.EAP.Voucher.WebComponent
{
    public class VoucherCheckBox : global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox
    {
        public object Value
        {
            get { return Checked; }
            set { Checked = value is bool ? (bool)value : Convert.ToString(value) == "1" || string.Equals(Convert.ToString(value), "true", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
