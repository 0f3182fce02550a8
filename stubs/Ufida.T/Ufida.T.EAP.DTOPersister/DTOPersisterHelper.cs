// Stand-in for Ufida.T.EAP.DTOPersister.DTOPersisterHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DTOPersister
{
    public class DTOPersisterHelper
    {
        public static dynamic FindTableByIndexForPRA(Ufida.T.EAP.Domains.DTO detailDTO, string selectField, string oqlString, int beginIndex, int endIndex, string p5)
        {
            throw new NotImplementedException();
        }
    }
}
