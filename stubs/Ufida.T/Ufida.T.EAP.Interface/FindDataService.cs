// Stand-in for the platform's implementation of IFindDataService: the condition that an export of a voucher type reads
// under, with the rights that the type's workflow gives (no voucher type goes through a workflow here:
// IVoucherTypeService.IsNeedWorkFlow).
using System;

namespace Ufida.T.EAP.Interface
{
    public class FindDataService : IFindDataService
    {
        public string FindDetailPropName(Ufida.T.EAP.Domains.DTO dto, string tabletablename)
        {
            throw new NotImplementedException();
        }

        /// <summary>The condition, limited to the vouchers that the type's workflow shows the user where the type goes
        /// through one; none does here, so the condition as given.</summary>
        public string GetWhereSQLByWF(string condition, string voucherType)
        {
            return condition;
        }

        public dynamic IsQueryVersion(string dataSource, string menuCode)
        {
            throw new NotImplementedException();
        }
    }
}
