// Stand-in for Ufida.T.AA.Interface.IPartnerService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IPartnerService
    {
        dynamic FindById(object idPartner);

        Ufida.T.AA.DTO.MarketingOrganDTO GetMarketByCurrentLogInUser();

        Ufida.T.EAP.Data.UFTable FindTable(object p0);

        dynamic FindByIdNoAuth(object idcustomer);
    }
}
