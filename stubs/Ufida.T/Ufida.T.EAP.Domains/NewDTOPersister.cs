// Stand-in for Ufida.T.EAP.Domains.NewDTOPersister, which no part holds: keeps the DTOs saved through it in memory, by
// their type and ID. There is no OQL engine: a search answers every DTO of the type asked for, whatever its where.
using System;

namespace Ufida.T.EAP.Domains
{
    public class NewDTOPersister : Ufida.T.SA.DTO.DTOPersister
    {
        private static readonly System.Collections.Generic.List<object> saved = new System.Collections.Generic.List<object>();

        /// <summary>A table of the saved DTOs of p0's type: their ID and the DTO itself.</summary>
        public Ufida.T.EAP.Data.UFTable SearchTable(object p0, OqlCommand oc)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("DTO", typeof(object));
            lock (saved)
            {
                foreach (object dto in saved)
                {
                    if (dto.GetType() == p0.GetType())
                    {
                        table.Rows.Add(Convert.ToString(((dynamic)dto).ID), dto);
                    }
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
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

        /// <summary>Saves the DTO, in place of the saved one of its type and ID.</summary>
        public void SaveMultilayer(object dto)
        {
            lock (saved)
            {
                saved.RemoveAll(d => d.GetType() == dto.GetType() && Convert.ToString(((dynamic)d).ID) == Convert.ToString(((dynamic)dto).ID));
                saved.Add(dto);
            }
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
