// Stand-in for the platform's partner address service (IPartnerAddressService), which no part holds: the partners'
// delivery addresses (AA_PartnerAddress), read with the SQL that the page gives. Partners themselves are not kept here,
// so no address is saved.
using System;

namespace Ufida.T.AA.Interface
{
    public class PartnerAddressService : IPartnerAddressService
    {
        /// <summary>The rows that the given SQL selects.</summary>
        public Ufida.T.EAP.Data.UFTable FindUFTable(string strSql)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(strSql);
        }

        public void Update(object partneraddressDTO)
        {
            throw new NotImplementedException();
        }

        public void Create(object partneraddressDTO)
        {
            throw new NotImplementedException();
        }
    }
}
