// Stand-in for Ufida.T.EAP.Aop.MPHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MPHelper
    {
        /// <summary>Keeps a value for the session under the key (the page that a dialog returns to reads it).</summary>
        public static void SetCacheValue(string p0, string searchPlanSQLWhere)
        {
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session[p0] = searchPlanSQLWhere;
        }

        /// <summary>The wizard's context kept for the session under the key, or null where none is kept.</summary>
        public static global::Lanmeria.EAP.RWS.Base.Contexts.MrpPraWizardContex<Ufida.T.MP.DTO.PraVoucherDTO> GetCacheValue(string p0)
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session[p0] as global::Lanmeria.EAP.RWS.Base.Contexts.MrpPraWizardContex<Ufida.T.MP.DTO.PraVoucherDTO>;
        }
    }
}
