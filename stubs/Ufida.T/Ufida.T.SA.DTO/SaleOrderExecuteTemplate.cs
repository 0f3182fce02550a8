// Stand-in for Ufida.T.SA.DTO.SaleOrderExecuteTemplate, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderExecuteTemplate
    {
        public IList<string> GetShowMiniProgramTemplate()
        {
            throw new NotImplementedException();
        }
    }
}
