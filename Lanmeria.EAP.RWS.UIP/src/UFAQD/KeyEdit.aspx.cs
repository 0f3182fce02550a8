/*
 * Serves the key-edit page's AJAX calls: account and user lookups, reads of a single key, and
 * saving an edited key. Each call fetches IAQDService from ServiceFactory, so the page keeps no
 * state between calls. A save first passes KeyRegister.CheckAdmin, then runs ordered rule checks
 * against the stored key rows for VersionNo, and calls the service's save only when no check
 * refuses.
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

namespace Lanmeria.EAP.RWS.UIP.UFAQD
{
    /// <summary>
    /// Client script reaches these methods under the name KeyRegister, the same name the
    /// KeyRegister page class registers.
    /// </summary>
    [AjaxNamespace("KeyRegister")]
    public class KeyEdit : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
            
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public DataTable GetAllAccount()
        {
            return (ServiceFactory.getService() as IAQDService).GetAllAccount();  
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public DataTable GetAccountUser(string zt="") //根据账套获取用户
        {
            return (ServiceFactory.getService() as IAQDService).GetAccountUser(zt);
        }

        /// <summary>
        /// The first failing rule returns Code "0" with its message. Success returns Code "1" with
        /// an empty message. Flags arrive as strings and are compared with "" and "true".
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.None)]
        public PageEventContext SaveEditKeyInfo(string KeyID, string tUserName, string AdminKey,
            string tServURL, string tBookSelect,string tBookCode, string LockToComputer,string LockToAdmin,string LockToAccount,string LockToUser,string BookSelectUser,string VersionNo) //保存编辑过的盾
        {
            // Throws SessionException before any key data is read.
            KeyRegister.CheckAdmin();
            PageEventContext result = new PageEventContext();
            IAQDService ufaqdService = (ServiceFactory.getService() as IAQDService);
            DataTable dataTable = ufaqdService.GetKeyInfo(VersionNo);
            // Key 3758227465 is refused while no stored row has another ID. For example, a table
            // holding only that ID gives a count of 0.
            if (dataTable.Select("KeyID <> '3758227465'").Count() == 0 && KeyID == "3758227465")
            {
                result.Code = "0";
                result.Message = "请删除虚拟盾并注册硬件盾！";
                return result;
            }
            // An empty LockToAdmin is refused while no stored row is admin-flagged.
            if (dataTable.Select("LockToAdmin = 'true'").Count() == 0 && LockToAdmin == "")  //4.4.9.2 编辑盾的时候增加判断当前是否有非企业管理员盾
            {
                result.Code = "0";
                result.Message = "请先注册一个有企业管理员盾功能的盾！";
                return result;
            }
            // Quotes in KeyID are doubled so the filter literal stays valid, e.g. a'b becomes
            // 'a''b'. A count of 1 means the edited key is the stored admin-flagged one, so
            // clearing its LockToAdmin is refused.
            if (dataTable.Select("LockToAdmin = 'true' and keyid='" + (KeyID ?? string.Empty).Replace("'", "''") + "'").Count() == 1 && LockToAdmin == "")  //4.4.9.2 编辑盾的时候增加判断当前是否有非企业管理员盾
            {
                result.Code = "0";
                result.Message = "请先注册一个有企业管理员盾功能的盾！";
                return result;
            }
            //QFC3:保存时，校验是否是企管盾并且设置为不限制计算机盾
            if (dataTable.Select("LockToAdmin = 'true'").Count() == 0 && LockToAdmin == "")  //4.4.9.2 编辑盾的时候增加判断当前是否有非企业管理员盾
            {
                result.Code = "0";
                result.Message = "请先注册一个不限制计算机的有企业管理员盾功能的盾！";
                return result;
            }
            // LockToComputer "true" passes only if this KeyID is stored with LockToAdmin 'true'.
            if (dataTable.Select("LockToAdmin = 'true' and keyid='" + (KeyID ?? string.Empty).Replace("'", "''") + "' ").Count() == 0 && LockToComputer == "true")  //4.4.9.2 编辑盾的时候增加判断当前是否有非企业管理员盾
            {
                result.Code = "0";
                result.Message = "请先注册一个不限制计算机的有企业管理员盾功能的盾！";
                return result;
            }
            ufaqdService.saveEditKeyInfo(KeyID, tUserName,AdminKey, tServURL, tBookSelect, tBookCode, LockToComputer,LockToAdmin,LockToAccount,LockToUser,BookSelectUser, VersionNo);
            result.Code = "1";
            result.Message = "";
            return result;
        }

        [AjaxMethod(HttpSessionStateRequirement.None)]
        public DataTable GetKeyInfo(string keyId) //获取盾信息
        {
            return (ServiceFactory.getService() as IAQDService).GetKey(keyId);
        }
    }
}
