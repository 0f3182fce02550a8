// Stand-in for the platform's subscription report rules (ISearchMessageRule): the reports that the cloud's subscription
// service offers (id, rpttype, code, name, imgsrc), their purchase and trial, and who may subscribe. The subscription
// service is a paid cloud product that can't be had here: no report is offered (the product's list isn't here), nothing
// is bought or tried (it answers unpaid), and no user holds its right.
using System;
using System.Collections.Generic;
using System.Data;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.MessageCenter.Interface;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class SearchMessageRule : ISearchMessageRule
    {
        /// <summary>The subscription reports offered: one row each (id, rpttype, code, name, imgsrc); none.</summary>
        public DataTable GetSearchMsgSetting()
        {
            var table = new DataTable("SearchMsgSetting");
            foreach (string column in new[] { "id", "rpttype", "code", "name", "imgsrc" })
            {
                table.Columns.Add(column);
            }
            return table;
        }

        /// <summary>Runs the page's query on the data access.</summary>
        public DataTable GetDataTable(string sql)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(sql);
        }

        /// <summary>When the trial of the subscription began: never (empty).</summary>
        public string GetFirstUseCSPSubsRpt()
        {
            return string.Empty;
        }

        /// <summary>The company's purchase of the subscription (count, start, end): none (null), unpaid.</summary>
        public dynamic GetCompanyBuyInfoByProductId()
        {
            return null;
        }

        /// <summary>The purchase's dates: none, unpaid.</summary>
        public string[] GetCSPSubsRptBuyDate()
        {
            return null;
        }

        /// <summary>The subscription's state: 0, neither tried (1) nor bought (3).</summary>
        public int GetCspSubsRptStatus()
        {
            return 0;
        }

        /// <summary>1 where the account set's collaboration application is in use, else 0.</summary>
        public int IsOpenGzqOrStart()
        {
            return ServiceFactory.getService<ICloudAppService>().GetCloudAppState() == CloudAppStateEnum.Normal ? 1 : 0;
        }

        /// <summary>The users who hold the subscription's function right: its right is the product's, so none does.</summary>
        public List<dynamic> GetUserIdsByFunctionAuth()
        {
            return new List<dynamic>();
        }

        /// <summary>The reports' statistics codes, by report: no report is offered, so none.</summary>
        public Dictionary<string, dynamic> GetRptPointIdDic()
        {
            return new Dictionary<string, dynamic>();
        }
    }
}
