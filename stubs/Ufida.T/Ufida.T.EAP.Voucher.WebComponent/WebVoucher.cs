// Stand-in for Ufida.T.EAP.Voucher.WebComponent.WebVoucher, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Voucher.WebComponent
{
    public class WebVoucher
    {
        public List<dynamic> Grids { get; set; }
        public string AfterLoadVoucherClientEvent { get; set; }
        public string ID { get; set; }
        public bool EnableGridViewState { get; set; }
        public bool AutoDataCheck { get; set; }
        public int SkipHeight { get; set; }
        public bool NoHeightStyle { get; set; }

        public dynamic getLabelControl(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
