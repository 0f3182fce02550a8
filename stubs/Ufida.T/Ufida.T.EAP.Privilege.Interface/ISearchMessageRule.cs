// Stand-in for Ufida.T.EAP.Privilege.Interface.ISearchMessageRule, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ISearchMessageRule
    {
        DataTable GetSearchMsgSetting();

        DataTable GetDataTable(string sql);

        string GetFirstUseCSPSubsRpt();

        dynamic GetCompanyBuyInfoByProductId();

        string[] GetCSPSubsRptBuyDate();

        int GetCspSubsRptStatus();

        int IsOpenGzqOrStart();

        List<dynamic> GetUserIdsByFunctionAuth();

        Dictionary<string, dynamic> GetRptPointIdDic();
    }
}
