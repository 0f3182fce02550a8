// Stand-in for the voucher's plain text label control, which no part holds: System.Web's text box (as TSystem's), whose
// text the browser posts, and the longest text that the head shows in it.
using System;

namespace Ufida.T.EAP.Voucher.WebComponent
{
    public class VoucherTextBox : global::Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox
    {
        public int MaxShowLength { get; set; } = 50;
    }
}
