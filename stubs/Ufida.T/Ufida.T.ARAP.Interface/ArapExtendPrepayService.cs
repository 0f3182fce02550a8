// Stand-in for the receivables module's prepayments of orders (IArapExtendPrepay), which no part holds: keeps, in memory,
// the orders whose prepayments it is told to save, by ID, and forgets them on delete; the receivables module isn't here.
using System.Collections.Generic;

namespace Ufida.T.ARAP.Interface
{
    public class ArapExtendPrepayService : IArapExtendPrepay
    {
        /// <summary>The orders whose prepayments are saved, by ID.</summary>
        public readonly Dictionary<string, Ufida.T.SA.DTO.SaleOrderDTO> Saved = new Dictionary<string, Ufida.T.SA.DTO.SaleOrderDTO>();

        public void UpdateForErrorData(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1)
        {
            Save(saleOrderDTO);
        }

        public void Save(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            lock (Saved)
            {
                Saved[System.Convert.ToString(saleOrderDTO.ID)] = saleOrderDTO;
            }
        }

        public void Delete(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            lock (Saved)
            {
                Saved.Remove(System.Convert.ToString(saleOrderDTO.ID));
            }
        }

        /// <summary>Whether the order's change fits its prepayments: nothing is received here, so any does.</summary>
        public void ExtendValidateUpdate(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
        }
    }
}
