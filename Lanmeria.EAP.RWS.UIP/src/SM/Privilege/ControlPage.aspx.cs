/*
 * Builds a permission grid for one menu's operations and saves the choices back for a user or
 * group. Page_Load runs Init, which reads the page parameters through HttpGetter. Init then loads
 * the menu's operation list (dtFun) and the actor's current function-auth rows (dtAuthData), both
 * narrowed by the same filter. Page_LoadComplete calls InitTable, which emits one HTML table per
 * block of colNum operations, checks boxes from dtAuthData, and fills sbTxts with tag text boxes.
 * The Ajax method SaveData turns the client's checkbox and tag strings into a DataTable, resets
 * vouchers, and passes the table to the auth service.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using AjaxNamespace=AjaxPro;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege.DTO;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.Data;
using DbFactory=Ufida.T.EAP.WebController.VoucherHelper;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.SM.Interface;
using Ufida.T.Language;
using Ufida.T.SM.CommonInterface;
using Ufida.T.CurrentLogin.LoginRedisModel;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.AccountOption.DefaultOption;
using Ufida.T.EAP.Domains;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    [AjaxNamespace.AjaxNamespace("SM_Privilege_ControlPage")]
    public partial class ControlPage : Lanmeria.EAP.RWS.UIP.App_Code.PrivilegePageBase
    {
        protected string menucode = string.Empty;  protected string actorID = string.Empty;
        protected string actorType = string.Empty; protected string belongType = string.Empty;
        protected string defChecked = string.Empty; protected string controlJS = string.Empty;
        protected string isControlField = "false";
        protected StringBuilder sbTxts = new StringBuilder();
        /// <summary>
        /// colNum is the number of operations per rendered table, 10 unless a colNum parameter
        /// overrides it; lastTbColNum is the column count of the final table and is set by
        /// InitTable.
        /// </summary>
        protected int colNum = 10,lastTbColNum;
    	protected int tableNum = 1;
        /// <summary>
        /// dtFun holds the menu's operations after filtering and drives the layout; dtAuthData
        /// holds the actor's stored auth rows and is only read by GetTag and IsChecked.
        /// </summary>
        protected DataTable dtFun;   protected DataTable dtAuthData;
        private IMenuService ms = ServiceFactory.getService() as IMenuService;
        private IHoldFunctionAuthService hoa = ServiceFactory.getService() as IHoldFunctionAuthService;
        private IOperationLogService oprtLog = ServiceFactory.getService() as IOperationLogService;
        private IRowAuthService dacs = ServiceFactory.getService() as IRowAuthService;
        private IFunctionAuthService functionAuth = ServiceFactory.getService() as IFunctionAuthService;
        private IAccountOptionService iaccountoption = ServiceFactory.getService() as IAccountOptionService;
        //是否支持营销组织
        private bool isEnabledMarketingOrgan = true;
        public bool isFilterHeadQuartersData;
        public UserDTO actorUser;
        public UserDTO actorGroup;
        public string pagetitle = string.Empty;
        /// <summary>
        /// When true, tag text boxes are rendered disabled and the flag is passed to the page as
        /// isReadyOnly.
        /// </summary>
        public bool isReadyOnly;//是否授权范畴只读
        protected string initChecked = string.Empty;

        protected override void Page_PreLoad
        ()
        {
            return;
        }
        protected override void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Results are built in list order, so InitTable runs and fills sbTxts before
            // sbTxts.ToString() is read for the next replacement; swapping those two entries would
            // send an empty tag section.
            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "pagetitle", Text = pagetitle });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.Privilege.AllSelectd", Text = GetGlobalResourceObject("Privilege", "AllSelectd") });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.Privilege.SaveSuccess", Text = GetGlobalResourceObject("Privilege", "SaveSuccess") });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "menucode", Text = menucode });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "actorID", Text = actorID });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "actorType", Text = actorType });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "isReadyOnly", Text = isReadyOnly });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "initChecked", Text = initChecked });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "isControlField", Text = isControlField });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "defChecked", Text = defChecked });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "InitTableStr", Text = InitTable() });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "sbTxts.ToString()", Text = sbTxts.ToString() });            context.AddResults(new global::Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "controlJS", Text = controlJS });            base.Page_LoadComplete(context);

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Init();
        }

        private void Init()
        {
            // IsSetupMarketOrgan is read here and kept in isEnabledMarketingOrgan.
            AjaxNamespace.Utility_RWS.RegisterTypeForAjax(typeof(ControlPage));            isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();
            // The expiry is set to the previous day, and no-cache and no-store are added, so the
            // browser reloads the grid each time instead of showing stale auth state.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1.0);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1.0));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
            menucode = HttpGetter.GetString("menucode");
            actorID = HttpGetter.GetString("actorID");
            actorType = HttpGetter.GetString("actorType");
            belongType = HttpGetter.GetString("belongType");
            defChecked = HttpGetter.GetString("defChecked");
            initChecked = HttpGetter.GetString("initChecked");
            isControlField = HttpGetter.GetString("isControlField");
            MenuDTO menu = ms.GetMenuNameByCode(menucode);
            if (menu != null)
                pagetitle = menu.Name;
            // colNum changes only when the parameter is present; otherwise the default of 10 per
            // table stays.
            if (!string.IsNullOrEmpty(HttpGetter.GetString("colNum")))
            {
                int.TryParse(HttpGetter.GetString("colNum"), out colNum);
            }
            // This test ignores case, so "user" or "USER" loads the actor through jm; any other
            // actorType value is looked up through jn as a group.
            if (actorType.Equals("user", StringComparison.CurrentCultureIgnoreCase))
            {
                actorUser = (UserDTO)jm.FindById(actorID);
            }
            else
            {
                actorGroup = (UserDTO)jn.FindById(actorID);
            }

            // Unlike the test above, this comparison is exact: only belongType "BelongGroup" with
            // actorType "User" makes the page read-only.
            if (belongType == "BelongGroup" && actorType == "User")
            {
                isReadyOnly = true;
            }

            // Must be set before the two Select calls below, because GetfilterExpressionCommon
            // reads it to decide whether to add the actor-specific filter.
            isFilterHeadQuartersData = !jm.IsHeadMarketingOrgan(actorID);

            List<string> menus = new List<string> { menucode };
            DataTable dt = ms.FindOperationList(menus).DataTable;
            // Copy then Clear keeps the source schema with no rows, so ImportRow can add only the
            // rows that pass the filter; an empty filter lets Select return every row.
            dtFun = dt.Copy();
            dtFun.Clear();
            foreach (DataRow funRow in dt.Select(GetfilterExpressionCommon()))
            {
                dtFun.ImportRow(funRow);
            }

            // The actor's auth rows for this menu are filtered with the same expression as the
            // operation list, so both tables hide the same operations.
            DataTable dtDataAuth = hoa.GetFunctionAuthInfo(actorID, menus).DataTable;
            dtAuthData = dtDataAuth.Copy();
            dtAuthData.Clear();
            foreach (DataRow funRow in dtDataAuth.Select(GetfilterExpressionCommon()))
            {
                dtAuthData.ImportRow(funRow);
            }

            List<MenuTreeRelationDTO> mrelationDTO = ms.GetMenuTreeRelationByMenuCode(new List<string> { menucode });
            // With no menu tree relation, controlJS stays empty; the early return skips only the
            // script lookup.
            if (mrelationDTO.Count == 0)
            {
                return;
            }
            if (!string.IsNullOrEmpty(mrelationDTO[0].ControlJS))
            {
                // The stored script path is appended to the application path to form the URL sent
                // to the page.
                controlJS = Request.ApplicationPath + mrelationDTO[0].ControlJS;
            }
        }
        /// <summary>
        /// Splits dtFun into tables of colNum columns and concatenates their HTML. For example, 23
        /// operations with colNum 10 give tableNum 2 and remainder 3, so tableNum becomes 3 and the
        /// tables have 10, 10 and 3 columns. With 20 operations the remainder is 0, so lastTbColNum
        /// becomes 10 and tableNum stays 2. With no operations, tableNum is 0 and the result is
        /// empty.
        /// </summary>
        protected string InitTable()
        {
            StringBuilder sb = new StringBuilder();
            int rowCount = dtFun.Rows.Count;
            //分为几个表格
            tableNum = rowCount / colNum;
            //最后一个表格的列数
            lastTbColNum = rowCount % colNum;
            if (lastTbColNum == 0)
            {
                lastTbColNum = colNum;
            }
            else
            {
                tableNum++;
            }
            //权限按序显示
            DataRow[] drs = dtFun.Select("", "tabIndex");
            string newStruct;
            for (int i = 0; i < tableNum; i++)
            {
                int thisCols = colNum;
                // Only the last table uses lastTbColNum; every earlier one is full width.
                if (i == tableNum - 1)
                {
                    thisCols = lastTbColNum;
                }
                newStruct = GetTableStruct(i, thisCols, drs);
                sb.AppendFormat(newStruct);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 获取表登记
        /// </summary>
        /// <param name="tableIndex">表格号</param>
        /// <param name="thisCols">此表列数</param>
        /// <param name="drs">权限行</param>
        /// <returns></returns>
        private string GetTableStruct(int tableIndex, int thisCols, DataRow[] drs)
        {
            StringBuilder sb = new StringBuilder();
            // Every table after the first gets a 15px top margin to separate it from the one
            // above.
            sb.AppendFormat("<div style=\"{0}position: relative; width: 600px; behavior: url('#default#userData')\" class=\"smartGrid\">\r\n", tableIndex > 0 ? "margin-top:15px;":"");
            sb.AppendFormat("<table style=\"border-bottom: 0px; position: static;width:100%; border-left: 0px; table-layout: fixed;border-top: 0px; border-right: 0px\" cellspacing=\"0\" cellpadding=\"0\">\r\n");
            sb.AppendFormat("<tbody>\r\n");
            sb.AppendFormat("<tr class=\"headerRowStyle\" height=\"20\">\r\n");
            // init is the first row of this table in the sorted array; for example, table 2 with
            // colNum 10 starts at drs[20].
            int init = tableIndex * colNum;
            DataRow drFun;
            //行标签:
            for (int i = 0; i < thisCols; i++)
            {
               drFun = drs[init + i];
                sb.AppendFormat("<td class=\"headerCellStyle\" nowrap>{0}</td>\r\n", drFun["title"]);
                //添加标签
                if (drFun["IsHasTag"] != DBNull.Value && drFun["IsHasTag"].ToString() == "1")
                {
                    sbTxts.AppendFormat(" <tr style=\"height:30px;\">\r\n");
                    sbTxts.AppendFormat("    <td style=\"width: 55px;font-size:12; \">\r\n");
                    sbTxts.AppendFormat("        {0}\r\n", drFun["title"]);
                    sbTxts.AppendFormat("    </td>\r\n");
                    sbTxts.AppendFormat("    <td colspan=\"3\" align=\"left\">\r\n");
                    // The text box id and fieldName come from privilegeName. Its value is the
                    // stored tag from GetTag, HTML-encoded, and the box is disabled when the page
                    // is read-only.
                    sbTxts.AppendFormat("        <input style=\"width: 137px\" class=\"textbox_normal\" type=\"text\" id=\"txt{0}\" value=\"{1}\" fieldName=\"{0}\" columnName=\"{0}\" onkeyup=\"TxtChange(this);\" onKeyDown=\"inputDown();\" {2}/>\r\n", drFun["privilegeName"],
                                        HttpUtility.HtmlEncode(GetTag(drFun["privilegeName"].ToString()))
                                        , isReadyOnly ? "disabled=\"disabled\"" : "");
                    sbTxts.AppendFormat("    </td>\r\n");
                    sbTxts.AppendFormat("</tr>");
                    // For privilege updatediscount on menu re3002, compared case-insensitively, an
                    // extra red note row is added under the tag box.
                    if (Convert.ToString(drFun["menuCode"]).ToLowerInvariant() == "re3002" && Convert.ToString(drFun["privilegeName"]).ToLowerInvariant() == "updatediscount")
                    {
                        sbTxts.AppendFormat("<tr><td colspan='4' style='color: red'>设置最低折扣权限</td></tr>");
                    }                    
                }
            }
            sb.AppendFormat("</tr>\r\n");
            sb.AppendFormat("<tr class=\"rowStyle\" height=\"20\" rowno=\"0\">\r\n");
            //权限标签
            for (int i = 0; i < thisCols; i++)
            {
                drFun = drs[init + i];
                sb.AppendFormat("<td style=\"text-align:center;\"><nobr><input type=\"checkbox\" id=\"chk{0}\" fieldName=\"{0}\" columnName=\"{0}\" AuthType=\"{2}\" chkType=\"CanTrigger\" dataType=\"System.String\" onclick=\"return ChangeChk(this);\" {1} IsHasTag=\"{3}\"></nobr></td>\r\n", drFun["privilegeName"], IsChecked(drFun["privilegeName"].ToString()) ? " checked=\"checked\" " : "", drFun["AuthType"], drFun["IsHasTag"]);
            }
            sb.AppendFormat("</tr>\r\n");
            sb.AppendFormat("</tbody>\r\n");
            sb.AppendFormat("</table>\r\n");
            sb.AppendFormat("</div>\r\n");
            return sb.ToString();
        }
        /// <summary>
        /// 获取标志值
        /// </summary>
        /// <param name="privilegeName"></param>
        /// <returns></returns>
        private string GetTag(string privilegeName)
        {
            // Single quotes in the name are doubled to keep the DataTable filter literal valid.
            // Only the first matching row is used, and a missing row or a DBNull Tag both give "".
            DataRow[] drs = dtAuthData.Select("privilegeName='" + privilegeName.Replace("'", "''") + "'");
            if (drs.Count() == 0)
            {
                return "";
            }
            object autoObj = drs[0]["AuthState"];
            if (drs[0]["Tag"] != DBNull.Value)
            {
                return drs[0]["Tag"].ToString();
            }
            return "";
        }
        /// <summary>
        /// 操作是否有权限
        /// </summary>
        /// <param name="privilegeName"></param>
        /// <returns></returns>
        private bool IsChecked(string privilegeName)
        {
            // Checked only when a matching auth row exists and its AuthState is "1"; a missing
            // row, a DBNull or any other value leaves the box unchecked.
            DataRow[] drs = dtAuthData.Select("privilegeName='" + privilegeName.Replace("'", "''") + "'");
            if (drs.Count() == 0)
            {
                return false;
            }
            object autoObj = drs[0]["AuthState"];
            return autoObj != DBNull.Value && autoObj.ToString() == "1";
        }


        /// <summary>
        /// Returns an empty expression, which makes Select return all rows, unless
        /// isFilterHeadQuartersData is set. In that case it uses the filter from GetFilterCantAuth
        /// for the current actor.
        /// </summary>
        private string GetfilterExpressionCommon()
        {
            string filterExpression = string.Empty;
            if (isFilterHeadQuartersData)
            {
                filterExpression += functionAuth.GetFilterCantAuth(actorID);
            }
            return filterExpression;
        }

        /// <summary>
        /// Called from the client. AuthArray is a comma-separated list of items of the form
        /// id_kind_code_state, and tags is a list of id|tag|code entries joined by the literal
        /// separator "!@#$%". The method returns whatever hoa.Auth returns.
        /// </summary>
        [AjaxNamespace.AjaxMethod(AjaxNamespace.HttpSessionStateRequirement.None)]
        public bool SaveData(string AuthArray, string tags, string ActorID, string actorType, bool IsControlField)
        {
            string[] AuthStr = null;
            if (!string.IsNullOrEmpty(AuthArray))
            {
                AuthStr = AuthArray.Split(',');
            }
            // The pattern escapes $, so it splits on the literal text "!@#$%"; a null tags string
            // makes Regex.Split throw before the login check.
            string[] Tags = System.Text.RegularExpressions.Regex.Split(tags, "!@#\\$%", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string[] Tag=null;

            foreach (string tagValue in Tags)
            {
                Tag = tagValue.Split('|');
            }
            // The login check comes after parsing but before any table is built, the log is
            // written or a voucher is reset, so an expired session changes nothing.
            if (!TPContext.Current.User.IsLogin)
            {
                throw new SessionException();
            }
            // All eight columns are strings; this is the row shape handed to hoa.Auth.
            DataTable dtAuth = new DataTable();
            DataColumn dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "OperationID";
            dtAuth.Columns.Add(dtCol);

            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "ActorID";
            dtAuth.Columns.Add(dtCol);

            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "Code";
            dtAuth.Columns.Add(dtCol);

            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "IsUserGroup";
            dtAuth.Columns.Add(dtCol);

            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "AuthState";
            dtAuth.Columns.Add(dtCol);

            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "Type";
            dtAuth.Columns.Add(dtCol);

            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "FieldType";
            dtAuth.Columns.Add(dtCol);
            dtCol = new DataColumn();
            dtCol.DataType = Type.GetType("System.String");
            dtCol.ColumnName = "Tag";
            dtAuth.Columns.Add(dtCol);

            if (AuthStr != null)
            {
                for (int i = 0; i < AuthStr.Length; i++)
                {
                    // Each item needs at least four '_' parts or the indexing below throws. For
                    // example, "12_Fun_Add_1" gives OperationID 12, Code Add, Type "0" and
                    // AuthState "0", while "12_Fun_Add_0" gives AuthState "2".
                    string[] AuthItem = AuthStr[i].Split('_');
                    DataRow drAuth = dtAuth.NewRow();
                    drAuth["OperationID"] = AuthItem[0];
                    drAuth["ActorID"] = ActorID;
                    drAuth["Code"] = AuthItem[2];
                    // This comparison is exact, so only "Group" marks a user group ("0"); any
                    // other value, such as "group", is stored as "1".
                    if (actorType == "Group")
                    {
                        drAuth["IsUserGroup"] = "0";
                    }
                    else
                    {
                        drAuth["IsUserGroup"] = "1";
                    }
                    if (AuthItem[3] == "0")
                    {
                        drAuth["AuthState"] = "2";
                    }
                    else
                    {
                        drAuth["AuthState"] = "0";
                    }
                    // A kind of "Fun" or "0" is a function auth (Type "0"). Any other kind is Type
                    // "1", and the fourth part is also stored as FieldType.
                    if (AuthItem[1] == "Fun" || AuthItem[1] == "0")
                    {
                        drAuth["Type"] = "0";
                    }
                    else
                    {
                        drAuth["Type"] = "1";
                        drAuth["FieldType"] = AuthItem[3];
                    }
                    dtAuth.Rows.Add(drAuth);
                }
            }
            // Only entries with exactly three '|' parts are used. A tag whose operation, actor and
            // code match existing rows overwrites their Tag; otherwise a new function row with
            // AuthState "0" carries the tag alone.
            foreach (string tagValue in Tags)
            {
            Tag = tagValue.Split('|');
            if (Tag != null && Tag.Length == 3)
            {
                string operationID = Tag[0];
                string code = Tag[2];
                // Quotes in each value are doubled for the filter expression, and a null ActorID
                // is compared as an empty string.
                DataRow[] drAuths = dtAuth.Select(string.Format("OperationID='{0}' and ActorID='{1}' and Code='{2}'",operationID.Replace("'", "''"),(ActorID ?? "").Replace("'", "''"),code.Replace("'", "''")));//存在DataRow即为编辑模式
                if (drAuths.Length > 0)
                {
                    foreach (var row in drAuths)
                    {
                        row["Tag"] = Tag[1];
                    }
                }
                else
                {
                    DataRow drAuth = dtAuth.NewRow();
                    drAuth["OperationID"] = operationID;
                    drAuth["ActorID"] = ActorID;
                    drAuth["Code"] = code;
                    if (actorType == "Group")
                    {
                        drAuth["IsUserGroup"] = "0";
                    }
                    else
                    {
                        drAuth["IsUserGroup"] = "1";
                    }                    
                    drAuth["Tag"] = Tag[1];
                    drAuth["AuthState"] = "0";
                    drAuth["Type"] = "0";
                    dtAuth.Rows.Add(drAuth);
                }
            }
            }
            // The log entry is written before hoa.Auth is called and records the raw AuthArray and
            // actor ID.
            oprtLog.AddLog(BringType.Manual, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "FunctionAuth"), Status.Succeed, "", string.Format("pos端授权，autharray:{0},actorid:{1}", AuthArray, ActorID));

            #region 类别授权记录 普通或类别授权时需要清除相关账套菜单和卡片的类别
            // When FindUser returns rows for the actor, vouchers are reset for each row's UserId;
            // with no rows, the reset is done for ActorID itself.
            var users = jn.FindUser(ActorID);
            if (users.DataTable.Rows.Count > 0)
            {
                foreach (DataRow dr in users.DataTable.Rows)
                {
                    DbFactory.ResetVoucherByUserID(dr["UserId"].ToString());
                }
            }
            else
            {
                DbFactory.ResetVoucherByUserID(ActorID);
            }
            #endregion
            // The auth service receives the whole table together with IsControlField, and its
            // result becomes the Ajax return value.
            return hoa.Auth(ActorID, dtAuth, IsControlField);
        }

    }
}
