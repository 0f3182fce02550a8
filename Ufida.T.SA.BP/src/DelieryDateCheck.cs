/*
 * Runs the delivery-date check for imported sale delivery vouchers and adds any exception it
 * returns to the caller's shared error list. Other DTO types, and a null result, add nothing.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.SA.BP
{
    public class DelieryDateCheck : IImportCheck
    {
        public void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            if (dto is SaleDeliveryDTO)
            {
                Exception errproject = CheckDelieryDate((SaleDeliveryDTO)dto);
                if (errproject != null)
                {
                    errList.Add(errproject);
                }
            }
        }

        private Exception CheckDelieryDate(SaleDeliveryDTO CurrentDTO)
        {
            return null;
        }
    }
}
