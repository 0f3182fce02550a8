// Stand-in for the platform's partner service (IPartnerService), which no part holds: the signed-in user's market and the
// partner archive's records.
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

        /// <summary>The partner of the ID, from the partner archive (AA_Partner), or null.</summary>
        public dynamic FindById(object idPartner)
        {
            return Ufida.T.UIP.Util.GetAAData.GetPartnerDTO(Convert.ToString(idPartner));
        }

        public Ufida.T.EAP.Data.UFTable FindTable(object p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>The partner of the ID without row rights: none are set up, so as FindById.</summary>
        public dynamic FindByIdNoAuth(object idcustomer)
        {
            return FindById(idcustomer);
        }
    }
}
