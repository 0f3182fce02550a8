// Stand-in for Ufida.T.SA.DTO.SCMPirceControl, which no part holds: a sales voucher's lowest price control, as 006's
// BusinessLogicForSale.IsLowestSalePriceControlPass runs it.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMPirceControl
    {
        /// <summary>Refuses the voucher (SA11011) where its lowest price control (its type's, SaleControlBP) does not pass.</summary>
        public void LowPriceControl(object currentDTO)
        {
            System.Data.DataTable table;
            if (!new SaleControlBP().LowestPriceControl((SADTO)currentDTO, out table).IsPassed)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA11011");
            }
        }
    }
}
