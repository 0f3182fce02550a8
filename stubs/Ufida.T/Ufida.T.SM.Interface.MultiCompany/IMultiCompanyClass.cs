// Stand-in for Ufida.T.SM.Interface.MultiCompany.IMultiCompanyClass, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.Interface.MultiCompany
{
    public interface IMultiCompanyClass
    {
        List<Ufida.T.EAP.QueryExt.DTO.MultiCompanyClassDTO> GetAll(string userCardNumber);

        /// <summary>Puts the account set (id, number, name) into the default company class.</summary>
        void AddToDefaultClass(string accountId, string accountNum, string accountName, string remark);
    }
}
