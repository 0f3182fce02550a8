// Stand-in for Ufida.T.SA.DTO.SaleDelivery, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDelivery
    {
        /// <summary>Whether deliveries wait for an audit (the voucher type's setting), as the BP's HasAudit answers.</summary>
        public bool HasAudit(object dto)
        {
            return Ufida.T.SCM.Base.SCMOption.IsNeedAudit("SA04");
        }

        public void SetDefaultValue(object dto)
        {
            throw new NotImplementedException();
        }
    }
}
