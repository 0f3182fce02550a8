/*
 * Checks the clerk on imported sale orders, deliveries and invoices. A clerk whose IsSalesman is
 * false adds business error SA04059, while a missing clerk adds nothing. Each DTO type supplies
 * its own Clerk property to the shared CheckErr.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.SA.BP
{
    public class PersonCheck : IImportCheck
    {
        public void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            if (dto is SaleOrderDTO)
            {
                CheckErr((dto as SaleOrderDTO).Clerk, errList);
            }
            if (dto is SaleDeliveryDTO)
            {
                CheckErr((dto as SaleDeliveryDTO).Clerk, errList);
            }
            if (dto is SaleInvoiceDTO)
            {
                CheckErr((dto as SaleInvoiceDTO).Clerk, errList);
            }
        }

        private void CheckErr(PersonDTO person, IList<Exception> errList)
        {
            if (person != null)
            {
                if (person.IsSalesman == false)
                {
                    errList.Add(new BusinessException("SA04059")); //业务员对应的操作员不是业务员岗位
                }
            }
        }
    }
}
