// Stand-in for Ufida.T.EAP.Aop.Util.UpdateBackMrpPraUtil, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Util
{
    public class UpdateBackMrpPraUtil
    {
        public static bool ExecuteExceedValidate(Ufida.T.MP.DTO.MRPSuggestionDTO dto)
        {
            throw new NotImplementedException();
        }

        public static bool ExecuteExceedValidate(Ufida.T.MP.DTO.MRPSuggestionDTO suggestionDTO, string[] columns)
        {
            throw new NotImplementedException();
        }
    }
}
