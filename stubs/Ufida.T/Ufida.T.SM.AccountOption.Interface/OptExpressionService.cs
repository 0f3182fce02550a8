// Stand-in for the platform's option expressions (IOptExpressionService): the expressions by which an account option
// reshapes the vouchers' rules belong to the platform's option engine, not rebuilt; no expression is kept, so running
// them changes nothing.
using System.Collections.Generic;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class OptExpressionService : IOptExpressionService
    {
        public void ExecuteOptionOperator()
        {
        }

        public void ExcuteOptExpressions(IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> updatedOptions)
        {
        }

        public void ExcuteOptExpressions(Ufida.T.SM.AccountInfo.DTO.AccInformationDTO each)
        {
        }
    }
}
