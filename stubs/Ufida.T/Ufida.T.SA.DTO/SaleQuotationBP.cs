// Stand-in for Ufida.T.SA.DTO.SaleQuotationBP, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SaleQuotationBP
    {
        public void SyncReferenceProperty(bool p0, Ufida.T.SA.DTO.SaleQuotationDTO saleQuotationDTO)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SA.DTO.SaleQuotationDTO FindHeadDTO(int iD, object p1)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SA.DTO.SaleQuotationDetailDTO FindDetailById(string id)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SA.DTO.SaleQuotationDTO FindById(int iD)
        {
            throw new NotImplementedException();
        }

        public List<SaleQuotationDetailDTO> FindDetailList(string p0, string strWhere)
        {
            throw new NotImplementedException();
        }

        public void UpdateBack(SaleOrderDTO saleOrderDTO, object p1, object saleOrder, object p3)
        {
            throw new NotImplementedException();
        }

        public SaleQuotationDetailDTO FindDetailById(object iD)
        {
            throw new NotImplementedException();
        }
    }
}
