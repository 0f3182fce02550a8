/*
 * Rejects imported sale orders that use the installment receive type together with a nonzero
 * earnest money, adding SAReceiveTypeForImport. Other DTO types are not checked.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
    public class ReceiveTypeCheck : IImportCheck
    {
        public void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            if (dto is SaleOrderDTO)
            {
                CheckSaleOrderErr((dto as SaleOrderDTO).ReciveType, (dto as SaleOrderDTO).OrigEarnestMoney, errList);
            }
        }

        private void CheckSaleOrderErr(EnumItem reciveType, decimal? origEarnestMoney, IList<Exception> errList)
        {
            // For example, installment with an earnest of 500 fails. Installment with a null or 0
            // earnest passes, as does any other receive type.
            if (reciveType.Code == SaleReciveType.Installment.Code && origEarnestMoney.HasValue && origEarnestMoney != 0)
            {
                errList.Add(new Ufida.T.EAP.ErrorInfo.BusinessException("SAReceiveTypeForImport"));
            }
        }
    }
}
