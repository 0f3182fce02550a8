// Stand-in for Ufida.T.SCM.Base.SaleUserDefImportBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SaleUserDefImportBase
    {
        protected virtual void UpdateForImportUserDef(Ufida.T.SA.DTO.SADTO saleDTO)
        {
            throw new NotImplementedException();
        }

        protected virtual Ufida.T.SA.DTO.SADTO FindByCode(string code)
        {
            throw new NotImplementedException();
        }
    }
}
