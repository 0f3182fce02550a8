// Stand-in for Ufida.T.SM.AccountOption.Interface.IInitNavigation, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IInitNavigation
    {
        IList<Ufida.T.EAP.Portal.DTO.InitNavigation> GetInitNavigationInfoList();

        void UpdateIsFinishByCode(string code, bool isFinish);

        Dictionary<string, string> GetPopOptionDic();

        bool IsHasOptionSettingEditAuth(string userID);

        bool IsHasAuth(string userID, string p1, string p2);

        IList<Ufida.T.EAP.Portal.DTO.InitNavigation> GetInitNavigationInfoListByParentCode(string parentCode);

        bool? IsHasDownloadTemplateAuth(string userID);

        bool? IsHasDataImportAuth(string userID);
    }
}
