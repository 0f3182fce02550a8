/*
 * Backs the key-list page: a paged key listing, key deletion, server URL lookup, and account and
 * user lists. Each method fetches IAQDService from ServiceFactory per call. Only deletion requires
 * an administrator, and under a SaaS deployment it first refuses to remove an admin-flagged key.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.ErrorInfo;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.DataStruct.Context;

namespace Lanmeria.EAP.RWS.UIP.UFAQD
{
    [AjaxNamespace("KeyInfoList")]
    public class KeyInfoList : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
           
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public object GetData(int pageSize = 10, int curPage = 1, string zt="",string user="") //获取数据并分页显示
        {
            int totalRecord;
            // The service fills totalRecord with the full match count, which is returned beside
            // the page rows so the client can page. The defaults ask for page 1 of 10 rows.
            DataTable dt = (ServiceFactory.getService() as IAQDService).GetKeysInfo(pageSize, curPage, out totalRecord,zt,user);
            return new { dataTable = dt, totalRecord = totalRecord };
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public object DeleteKey(string keyID) //删除盾
        {
            KeyRegister.CheckAdmin();
            IAQDService aqd = ServiceFactory.getService() as IAQDService;
            //SaaS环境时,若盾只是企业管理员盾，表明是默认企业管理员
            if (ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.SAAS)
            {
                DataTable dataTable = aqd.GetKey(keyID);
                // Quotes in keyID are doubled for the filter literal. A count of 1 means the
                // requested key is stored with LockToAdmin 'true'.
                if (dataTable.Select("LockToAdmin = 'true' and KeyID= '" + (keyID ?? string.Empty).Replace("'", "''") + "'").Count() == 1)
                {
                    return new { isSuccess = false, msg = "当前盾是唯一企业管理员盾，不允许删除；如果要删除此盾，请先删除其他盾！" };
                }
            }
            // The key row is removed first, then any computer records stored under the same ID.
            aqd.DeleteKey(keyID);
            aqd.DeleteComputerInfoByKeyID(keyID); //如果有计算机信息
            return new { isSuccess = true,msg="" };
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public string GetServerUrl(string urlType) //获取url信息
        {
            DataTable dt = (ServiceFactory.getService() as IAQDService).GetServer();
            string serverUrl = string.Empty;
            // Only the first server row is read. With no row, or with a urlType other than
            // Internal or External in any letter case, the empty string comes back. For example,
            // "external" returns External_Url.
            if(dt.Rows.Count > 0) {
                if (urlType.Equals("Internal", StringComparison.OrdinalIgnoreCase)) {
                    serverUrl = dt.Rows[0]["Internal_Url"].ToString();
                } else if (urlType.Equals("External", StringComparison.OrdinalIgnoreCase)) {
                    serverUrl = dt.Rows[0]["External_Url"].ToString();
                }
            }
            return serverUrl;

        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public DataTable GetAccount() //获取账套
        {
            return (ServiceFactory.getService() as IAQDService).GetAllAccount();
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public DataTable GetAccountUser() //获取用户
        {
            // Passes the empty string that KeyRegister.GetAccountUser uses as its default.
            return (ServiceFactory.getService() as IAQDService).GetAccountUser("");
        }

    }
}
