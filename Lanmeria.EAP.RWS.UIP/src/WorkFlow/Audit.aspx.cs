/*
 * Renders the approval page for one business document, identified by the bizCode and entityID
 * query-string values. On the first request it reads the full audit-log history and the
 * still-unhandled tasks from the workflow audit service, turns each log into one row of a string
 * DataTable, rewrites some Action cells to 终审通过 (final approval), adds each auditor's user-account
 * name and binds the result to the history grid. Page_PreLoad must register the controls before
 * Page_Load fills them. Two Ajax methods let the client ask the service how many next nodes, and
 * which ones, are available for a given action.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.DTO;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using BusinessControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.Control;

namespace Lanmeria.EAP.RWS.UIP.WorkFlow
{
    using AjaxPro;

    using AjaxNamespaceAttribute = AjaxPro.AjaxNamespaceAttribute;

    /// <summary>
    ///  审批日志列表、批语、按钮组
    /// </summary>
    [AjaxNamespace("Audit")]
    public class Audit : PageAspx
    {
        /// <summary>
        /// 审批日志
        ///</summary>
        protected override void Page_PreLoad()
        {			
        // Registers the two bold labels, the history grid and both hidden inputs with the page.
        // Page_Load fills them only on the first request, so the same field instances must be the
        // ones added here.
        this.AddControls(this.lblDes1);
 			
			
			this.AddControls(this.grid_History);
 			
        this.AddControls(this.lblDes2);
 			
        this.AddControls(this.hidBizCode);
 			
        this.AddControls(this.hidEntityID);
 			
		}

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region  控件父类型
        #region  Page_PreLoad方法使用的控件
        #endregion
        #region  其他控件

        #region 审批日志

        /// <summary>
        /// 审批日志
        /// </summary>
        private readonly Label lblDes1 = new Label
        {
            ID = "lblDes1",
            CssClass = "FontBold"
        };

        /// <summary>
        /// 审批日志展示表格
        /// </summary>
        private readonly TongGrid grid_History = new TongGrid
        {
            ID = "grid_History",
            ReadOnly = false, //可以通过revert恢复单元格值
                AutoGenerateColumns = false, //不自动生成列
                Height = new Unit("200px")
        };

        #endregion

        #region 批语

        /// <summary>
        /// 批语
        /// </summary>
        private readonly Label lblDes2 = new Label
        {
            ID = "lblDes2",
            CssClass = "FontBold"
        };

        /// <summary>
        /// Hidden input that receives the query-string bizCode on the first request, so the value
        /// is rendered into the page.
        /// </summary>
        private readonly HtmlInputHidden hidBizCode = new HtmlInputHidden()
        {
            ID = "hidBizCode"
        };

        /// <summary>
        /// Hidden input that receives the query-string entityID on the first request, alongside
        /// hidBizCode.
        /// </summary>
        private readonly HtmlInputHidden hidEntityID = new HtmlInputHidden
        {
            ID = "hidEntityID"
        };

        #endregion

        #endregion
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before the IsPostBack check, so the Audit
            // Ajax methods are registered each time the page is served.
            Utility_RWS.RegisterTypeForAjax(typeof(Audit));
            // Turns off response caching so the history is read again on each visit and not served
            // from a cached copy.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (!IsPostBack)
            {
                string bizCode = Request.QueryString["bizCode"];
                string entityID = Request.QueryString["entityID"];
                // Both identifiers are required; a missing or empty value aborts the page with the
                // WF resource text stored under key WF_rand7.
                if (string.IsNullOrEmpty(bizCode) || string.IsNullOrEmpty(entityID))
                {
                    throw new Exception(this.GetRS("WF_rand7"));
                }

                // Columns are defined before DataBind, because the grid does not generate columns
                // from the table.
                this.InitTongGrid();
                DataTable dt = InitDataTable();
                IList<WFAuditLog> auditLoglst = GetAuditHistory(bizCode, entityID);
                //获取正在未处理任务信息
                IList<WFTask> unHandledTaskList = GetUnHandledTask(bizCode, entityID);
                // Adds exactly one row per log, in list order, so row i always belongs to
                // auditLoglst[i]; the index-based rules below depend on this.
                ConvertLogsToDT(dt, auditLoglst);

                // Starts at row 0, but row 0 is skipped by the i > 0 test. For example, with
                // AuditAction values 0, 1 and 4, row 2 matches, so the Action of row 1 is
                // overwritten with 终审通过. AuditAction is compared as the string "4" because its
                // column is string-typed.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //如果是审批状态，返回上一条审批日志中的Action赋值【终审通过】
                    if (dt.Rows[i]["AuditAction"].ToString() == "4" && i > 0)
                    {
                        dt.Rows[i - 1]["Action"] = "终审通过";
                    }
                }

                //若已无人处理（最后一条状态是批准或者驳回）
                if (unHandledTaskList.Count == 0 && auditLoglst.Count > 0 && auditLoglst[auditLoglst.Count - 1].AuditAction == 1)
                {
                    // Reached only when no task is pending, at least one log exists and the last
                    // log's action code is 1. Because dt has one row per log, the last row is that
                    // log's row. For example, logs 0 then 1 with no pending task make row 1 show
                    // 终审通过.
                    dt.Rows[dt.Rows.Count - 1]["Action"] = "终审通过";
                }

                // Must run after ConvertLogsToDT, because it reads the AuditorID column to extend
                // each row's User text.
                this.SetUserName(dt);
                this.grid_History.DataSource = dt;
                this.grid_History.DataBind();

                // Label text, page title and hidden values are set only on the first request;
                // postbacks keep what was rendered then.
                this.lblDes1.Text = "审批日志";
                this.lblDes2.Text = "批语";
                this.Page.Title = "审批";
                this.hidEntityID.Value = entityID;
                this.hidBizCode.Value = bizCode;
            }
        }

        /// <summary>
        /// 获取历史（审批、实体）
        /// </summary>
        /// <param name="bizCode"></param>
        /// <returns></returns>
        private IList<WFAuditLog> GetAuditHistory(string bizCode, string entityID)
        {
            // Casts the untyped service to IWFAuditService and returns all audit logs for this
            // business code and entity.
            return (ServiceFactory.getService() as IWFAuditService).GetWFAuditLogs_All(bizCode, entityID);
        }

        /// <summary>
        /// 获取正在未处理任务信息
        /// </summary>
        /// <param name="bizCode"></param>
        /// <param name="entityID"></param>
        private IList<WFTask> GetUnHandledTask(string bizCode, string entityID)
        {
            // Returns the tasks not yet handled for this entity; Page_Load uses only its Count.
            return (ServiceFactory.getService() as IWFAuditService).GetUnHandledWFTasks(bizCode, entityID);
        }

        private DataTable InitDataTable()
        {
            // Every column is typed string. AuditAction and AuditorID are carried for the Action
            // rules and the user lookup but get no grid column in InitTongGrid.
            DataTable dt = new DataTable();
            DataColumn column = new DataColumn("Time", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("User", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("Status", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("Action", typeof(string));
            dt.Columns.Add(column);

            column = new DataColumn("Opinion", typeof(string));
            dt.Columns.Add(column);

            //审批类型单据批审会用到动作和审批人
            column = new DataColumn("AuditAction", typeof(string));
            dt.Columns.Add(column);
            column = new DataColumn("AuditorID", typeof(string));
            dt.Columns.Add(column);

            return dt;
        }

        private void ConvertLogsToDT(DataTable dt, IList<WFAuditLog> logList)
        {
            // Status and Action text both come from the workflow data service, keyed by the log's
            // numeric action code. The raw code is stored as well so Page_Load can test it.
            IWFDataService wfDataService = ServiceFactory.getService<IWFDataService>();

            foreach (WFAuditLog log in logList)
            {
                DataRow dr = dt.NewRow();
                dr["Time"] = log.AuditTime;
                dr["User"] = log.AuditorName;
                dr["Status"] = wfDataService.GetStatus(log.AuditAction);
                dr["Action"] = wfDataService.GetAction(log.AuditAction);
                dr["Opinion"] = log.Opinion;
                dr["AuditAction"] = log.AuditAction;
                dr["AuditorID"] = log.AuditorID;
                dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="userIDList"></param>
        /// <returns></returns>
        private IList<UserDTO> GetUserDTOList(IList<string> userIDList)
        {
            // A null or empty list returns an empty list without calling the user service.
            if (userIDList == null || userIDList.Count == 0)
            {
                return new List<UserDTO>();
            }

            // Builds a clause such as " ID in (N'x',N'o''k')" from the IDs "x" and "o'k". Each ID
            // has its single quotes doubled, a null ID becomes an empty literal, and the trailing
            // comma is trimmed before the closing parenthesis.
            string whereString = " ID in (";
            foreach (string userID in userIDList)
            {
                whereString = whereString + "N'" + (userID ?? string.Empty).Replace("'", "''") + "',";
            }

            whereString = whereString.TrimEnd(new char[] { ',' });
            whereString = whereString + ")";

            return this.GetUserDTOList(whereString);
        }

        private IList<UserDTO> GetUserDTOList(string whereSql)
        {
            // Passes the clause to the user service's FindList; a null result is replaced by an
            // empty list, so callers can always iterate.
            IList<UserDTO> userDTOList =
                (ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IUserService).FindList(whereSql);
            if (userDTOList == null)
            {
                return new List<UserDTO>();
            }
            return userDTOList;
        }

        /// <summary>
        /// 获取 userID 到 Name 的 字典
        /// </summary>
        /// <param name="userIDList"></param>
        /// <returns></returns>
        private Dictionary<string, UserDTO> GetUserID_NameDic(IList<string> userIDList)
        {
            // Keys are the lowercased ID text, matching the lowercased AuditorID that SetUserName
            // looks up. Dictionary.Add throws if two returned users share the same key.
            IList<UserDTO> userDTOList = this.GetUserDTOList(userIDList);
            var dic = new Dictionary<string, UserDTO>();
            foreach (UserDTO userDTO in userDTOList)
            {
                dic.Add(userDTO.ID.ToString().ToLower(), userDTO);
            }
            return dic;

        }

        /// <summary>
        /// 设置用户名
        /// </summary>
        /// <returns></returns>
        private DataTable SetUserName(DataTable dt)
        {
            // Collects the auditor IDs of the rows so that one user-service query covers the whole
            // table.
            IList<string> userIDList = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                if (userIDList.Contains(row["AuditorID"].ToString().ToLower()) == false)
                {
                    userIDList.Add(row["AuditorID"].ToString());
                }
            }

            var userDic = this.GetUserID_NameDic(userIDList);
            foreach (DataRow row in dt.Rows)
            {
                // Despite its name, userName holds the lowercased auditor ID used as the
                // dictionary key. A row whose ID has no matching user keeps its User text
                // unchanged.
                var userName = row["AuditorID"].ToString().ToLower();
                if (userDic.Keys.Contains(userName))
                {
                    var showName = string.Empty;
                    // The display name falls back in order: Name first, then Mobile, then Email. A
                    // Name equal, ignoring case, to the fixed simulated-user account is shown as
                    // 系统用户 (system user) instead.
                    if (!string.IsNullOrWhiteSpace(userDic[userName].Name))
                    {
                        if (userDic[userName].Name.ToString().ToLower() == "lanmeriasimulateuser")
                        {
                            showName = "系统用户";
                        }
                        else
                        {
                            showName = userDic[userName].Name;
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(userDic[userName].Mobile.ToString()))
                    {
                        showName = userDic[userName].Mobile.ToString();
                    }
                    else
                    {
                        showName = userDic[userName].Email.ToString();
                    }

                    // Appends the account name in full-width parentheses after the logged auditor
                    // name. For example, AuditorName "A" with user Name "B" becomes "A （B）".
                    row["User"] = row["User"].ToString() + " （" + showName + "）";
                }
            }

            return dt;
        }

        /// <summary>
        /// Maps action codes 0 to 6 to Chinese labels, with 4 and 6 both giving 弃审; any other code
        /// gives an empty string.
        /// </summary>
        private string GetAuditActionDes(int action)
        {
            string des = string.Empty;

            switch (action)
            {
                case 0:
                    des = "提交";
                    break;
                case 1:
                    des = "批准";
                    break;
                case 2:
                    des = "驳回上级";
                    break;
                case 3:
                    des = "驳回制单人";
                    break;
                case 4:
                    des = "弃审";
                    break;

                case 5:
                    des = "修改驳回";
                    break;
                case 6:
                    des = "弃审";
                    break;
                default:
                    des = string.Empty;
                    break;
            }

            return des;
        }

        private void InitTongGrid()
        {
            // Clears the grid first so that calling this again does not duplicate columns. Only
            // five of the seven table columns are shown, and Opinion keeps the default alignment.
            this.grid_History.Columns.Clear();

            TongColumn timeColumn = new TongColumn("Time", "日期");
            timeColumn.ReadOnly = true;
            timeColumn.Width = new Unit(125);
            timeColumn.HorizontalAlign = HorizontalAlign.Center;
            this.grid_History.Columns.Add(timeColumn);

            TongColumn userColumn = new TongColumn("User", "审批人");
            userColumn.ReadOnly = true;
            userColumn.Width = new Unit(150);
            userColumn.HorizontalAlign = HorizontalAlign.Center;
            this.grid_History.Columns.Add(userColumn);

            TongColumn statusColumn = new TongColumn("Status", "审批情况");
            statusColumn.ReadOnly = true;
            statusColumn.Width = new Unit(70);
            statusColumn.HorizontalAlign = HorizontalAlign.Center;
            this.grid_History.Columns.Add(statusColumn);

            TongColumn actionColumn = new TongColumn("Action", "审批意见");
            actionColumn.ReadOnly = true;
            actionColumn.Width = new Unit(70);
            actionColumn.HorizontalAlign = HorizontalAlign.Center;
            this.grid_History.Columns.Add(actionColumn);

            TongColumn opinionColumn = new TongColumn("Opinion", "批语");
            opinionColumn.ReadOnly = true;
            opinionColumn.Width = new Unit(200);
            this.grid_History.Columns.Add(opinionColumn);
        }

        private string GetRS(string keyName)
        {
            // Looks up resource text in the "WF" resource group.
            return ResourceHelper.GetResourceValue("WF", keyName);
        }

        /// <summary>
        /// 获取下一节点ID配置数量
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public int GetNextSelNodeIDCount(string bizCode, string entityID, int action)
        {
            // Converts the int to WFAuditAction by parsing its decimal text, then asks the audit
            // service how many next nodes are available for that action on this entity.
            WFAuditAction tmpAction = (WFAuditAction)Enum.Parse(typeof(WFAuditAction), action.ToString());
            return (ServiceFactory.getService() as IWFAuditService).GetNextAvailableNodeCount(bizCode, entityID, tmpAction);
        }

        /// <summary>
        /// 获取下一节点
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public IList<WFUserSelNodeInfo> GetNextSelNodes(string bizCode, string entityID, int action)
        {
            // Uses the same action conversion as GetNextSelNodeIDCount, but returns the node list
            // itself instead of its count.
            WFAuditAction tmpAction = (WFAuditAction)Enum.Parse(typeof(WFAuditAction), action.ToString());
            return (ServiceFactory.getService() as IWFAuditService).GetNextAvailableNode(bizCode, entityID, tmpAction);
        }
    }
}
