// Stand-in for Ufida.T.SM.MessageCenter.Interface.ISearchMessageRule, which no part holds: written from its callers (MessageSearchPage names it in this namespace; GZQ/SubscribeRpt and SendTimeSetting import it and Ufida.T.EAP.Privilege.Interface both).
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SM.MessageCenter.Interface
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
