// Stand-in for Ufida.T.AA.Interface.IPartnerAddressService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IPartnerAddressService
    {
        Ufida.T.EAP.Data.UFTable FindUFTable(string strSql);

        void Update(object partneraddressDTO);

        void Create(object partneraddressDTO);
    }
}
