// Stand-in for Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SM.VoucherSetting.DTO
{
    public class VoucherTypeDTO : Ufida.T.EAP.Domains.DTO
    {
        /// <summary>The type's ID, the DTO's own (callers read it as either).</summary>
        public new object ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }
        public string Code { get; set; }
        public string Name { get; set; }

        public dynamic GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public bool IsNeedWorkFlow { get; set; }
        public bool IsNeedGzqAudit { get; set; }
        public bool IsNeedAudit { get; set; }
        public bool IsEnableWFEmail { get; set; }

        public dynamic StartOrdenalNumber { get; set; }

        /// <summary>The name of the voucher (its layout) that vouchers of the type use.</summary>
        public string VoucherName { get; set; }
    }
}
