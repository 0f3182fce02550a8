// Stand-in for Ufida.T.SA.DTO.SCMCheckPartner, which no part holds: the checks of a sales voucher's partner field
// (Customer, SettleCustomer), written from SACheckBase: a sales voucher has its customers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckPartner
    {
        private readonly SADTO dto;
        private readonly string field;

        public SCMCheckPartner()
        {
        }

        public SCMCheckPartner(SADTO dTO, string idVoucherType, string p2)
        {
            dto = dTO;
            field = p2;
        }

        /// <summary>Refuses an empty partner field, or one whose code no partner has.</summary>
        public System.Exception CheckIsnullOrEmpty()
        {
            return SCMCheckPub.Empty(dto, field, true);
        }

        /// <summary>Refuses a partner that is not a customer: its partner type 226, as the credit occupancy tells them apart.</summary>
        public System.Exception CheckIsCustomer()
        {
            var partner = dto.GetFieldValue(field) as Ufida.T.EAP.Domains.DTO;
            object type = partner == null ? null : partner.GetFieldValue("PartnerType");
            object typeId = type == null ? null : ((dynamic)type).Id;
            return Convert.ToString(typeId) != "226" ? null
                : new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", field + "不是客户：" + partner.GetFieldValue("Code"));
        }

        /// <summary>Refuses a disabled partner.</summary>
        public System.Exception CheckDisable()
        {
            return SCMCheckPub.Disabled(dto, field);
        }
    }
}
