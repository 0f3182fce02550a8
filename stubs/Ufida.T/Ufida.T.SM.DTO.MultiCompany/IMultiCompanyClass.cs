// Stand-in for Ufida.T.SM.DTO.MultiCompany.IMultiCompanyClass, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.DTO.MultiCompany
{
    public interface IMultiCompanyClass
    {
        List<Ufida.T.EAP.QueryExt.DTO.MultiCompanyClassDTO> GetAll(string userCardNumber);
    }
}
