/*
 * Adds two static fields to the partial Main page class; being static, each is shared by every
 * Main instance in the application domain.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.UIP.App_Code;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// 权限管理
    /// </summary>
    public partial class Main : PrivilegePageBase
    {
        /// <summary>
        /// Starts as an empty table with no columns or rows.
        /// </summary>
        private static DataTable dtbig = new DataTable();
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        private static List<string> innerChkValue = new List<string>();
    }
}
