// Stand-in for the platform's partner service (IPartnerService), which no part holds: the signed-in user's market.
using System;

namespace Ufida.T.AA.Interface
{
    public class PartnerService : IPartnerService
    {
        /// <summary>The market organisation that the signed-in user works in (TPContext); null where nobody is signed in or the user has none.</summary>
        public Ufida.T.AA.DTO.MarketingOrganDTO GetMarketByCurrentLogInUser()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? null : user.CurrentMarketOrg as Ufida.T.AA.DTO.MarketingOrganDTO;
        }

        public dynamic FindById(object idPartner)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindTable(object p0)
        {
            throw new NotImplementedException();
        }

        public dynamic FindByIdNoAuth(object idcustomer)
        {
            throw new NotImplementedException();
        }
    }
}
