// Stand-in for Ufida.T.SA.DTO.MBAdapter, which no part holds: written from its callers.
using System;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class MBAdapter
    {
        public dynamic ctx { get; set; }

        protected virtual Ufida.T.EAP.Domains.DTO Convert(object obj)
        {
            throw new NotImplementedException();
        }

        protected virtual void Validate(Ufida.T.EAP.Domains.DTO dto)
        {
            throw new NotImplementedException();
        }

        public void ValidateBaseInfoAuth(SaleOrderDTO dto)
        {
            throw new NotImplementedException();
        }

        public void SetPriceStrageName(SaleQuotationDetailDTO _detailBase)
        {
            throw new NotImplementedException();
        }

        public void ConvertUserDefine(object customItems, object saleOrderDetailDTO)
        {
            throw new NotImplementedException();
        }

        public static dynamic FindRepeatCode(string externalCode, object iD, SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }
    }
}
