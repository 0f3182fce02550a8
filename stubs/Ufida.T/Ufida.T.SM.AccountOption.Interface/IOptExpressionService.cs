// Stand-in for Ufida.T.SM.AccountOption.Interface.IOptExpressionService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IOptExpressionService
    {
        void ExecuteOptionOperator();

        void ExcuteOptExpressions(IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> updatedOptions);

        void ExcuteOptExpressions(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO each);
    }
}
