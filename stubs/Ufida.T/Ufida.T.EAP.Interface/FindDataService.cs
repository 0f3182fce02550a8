// Stand-in for the platform's implementation of IFindDataService: the condition that an export of a voucher type reads
// under, with the rights that the type's workflow gives (no voucher type goes through a workflow here:
// IVoucherTypeService.IsNeedWorkFlow), and whether a module runs as a query version (the licence's answer).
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

        /// <summary>Whether the module of the menu code runs as a query version (read only): a licence question, asked as the
        /// pages ask the licence (IDogWrapper.IsHasDog for the product's edition, 007's DogService); where the licence holds
        /// none, the module runs as a query version.</summary>
        public dynamic IsQueryVersion(string dataSource, string menuCode)
        {
            var edition = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Interface.IBuildInfo>().GetProductBuildInfo().VersionType;
            return !Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Login.Interface.IDogWrapper>().IsHasDog(edition);
        }
    }
}
