// Stand-in for Ufida.T.EAP.Domains.NewDTOPersister, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public class NewDTOPersister
    {
        public Ufida.T.EAP.Data.UFTable SearchTable(object p0, OqlCommand oc)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList Search(object p0, OqlCommand command)
        {
            throw new NotImplementedException();
        }

        public void Update(object praVoucher)
        {
            throw new NotImplementedException();
        }

        public object SearchByID(object p0, object id, OqlCommand command)
        {
            throw new NotImplementedException();
        }

        public object SearchByID(Ufida.T.MP.DTO.MRPSuggestionDTO suggestion, object id, OqlCommand oqlCommand, bool p3)
        {
            throw new NotImplementedException();
        }

        public int GetCount(object p0, string condition)
        {
            throw new NotImplementedException();
        }

        public void SaveMultilayer(object dto)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable SearchTablePage(int currentPage, int pageSize, Ufida.T.SA.DTO.SaleOrderDTO p2, OqlCommand p3)
        {
            throw new NotImplementedException();
        }

        public void SaveDto(Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO dto)
        {
            throw new NotImplementedException();
        }

        public void Delete(Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO dto)
        {
            throw new NotImplementedException();
        }

        public void Create(Ufida.T.SA.DTO.IntelligentRecDetailDTO recDTO)
        {
            throw new NotImplementedException();
        }
    }
}
