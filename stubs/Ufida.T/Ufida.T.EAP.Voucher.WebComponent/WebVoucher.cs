// Stand-in for Ufida.T.EAP.Voucher.WebComponent.WebVoucher, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Voucher.WebComponent
{
    public class WebVoucher
    {
        public string ID { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public bool AutoSetFocus { get; set; }
        public List<dynamic> Grids { get; set; }

        public bool ShowPopToolBar { get; set; }
        public dynamic LabelAlignment { get; set; }

        /// <summary>How the head's labels are aligned; the files write both Right and right.</summary>
        public enum EnumAlignment
        {
            Left,
            Right,
            right,
            DYNAMIC
        }

        public bool ShowTable { get; set; }
        public bool ShowTitle { get; set; }
        public bool ShowFoot { get; set; }
        public bool ShowHead { get; set; }
        public string OnRefChanged { get; set; }
        public bool EnableGridViewState { get; set; }
        public bool AutoDataCheck { get; set; }
        public int SkipHeight { get; set; }
        public bool NoHeightStyle { get; set; }
        public string AfterLoadVoucherClientEvent { get; set; }
        public string OnValueChange { get; set; }

        public dynamic getLabelControlByID(string p0)
        {
            throw new NotImplementedException();
        }

        public object FindControl(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic getLabelControl(string p0)
        {
            throw new NotImplementedException();
        }

        public string OnBodyValueChange { get; set; }
    }
}
