// Stand-in for Ufida.T.EAP.Data.MetaDataProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Data
{
    public class MetaDataProcessor
    {
        /// <summary>The module's option of the name, as the account options hold it; null where none is set.</summary>
        public static string GetProperty(string p0, string p1)
        {
            Ufida.T.SM.AccountInfo.DTO.AccInformationDTO option = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().GetAccountInfo(p0, p1);
            return option == null ? null : option.Value;
        }
    }
}
