// Stand-in for Ufida.T.EAP.Aop.MPHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MPHelper
    {
        public static void SetCacheValue(string p0, string searchPlanSQLWhere)
        {
            throw new NotImplementedException();
        }

        public static global::Lanmeria.EAP.RWS.Base.Contexts.MrpPraWizardContex<Ufida.T.MP.DTO.PraVoucherDTO> GetCacheValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
