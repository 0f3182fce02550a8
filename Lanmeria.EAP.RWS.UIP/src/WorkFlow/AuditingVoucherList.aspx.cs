/*
 * Lists the documents of one business code that are still in process, with one row per document
 * and all of its pending handlers joined by commas. Page_Load requires bizCode and fetches the
 * unhandled in-process tasks from the audit service. It rejects an empty result, collapses the
 * tasks by entity in ChangeToDT, then defines the grid columns and binds. The grid and label must
 * already be registered in Page_PreLoad when Page_Load fills them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Data;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using BusinessControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.Control;

namespace Lanmeria.EAP.RWS.UIP.WorkFlow
{
    using Ufida.T.EAP.WF.DTO;

    /// <summary>
    /// 进行中单据
    /// </summary>
    public class AuditingVoucherList : PageAspx
    {
        /// <summary>
        /// 待处理单据
        /// </summary>
        protected override void Page_PreLoad()
        {			
			
			
        // Registers the label and grid; Page_Load sets their content only on the first request.
        this.AddControls(this.lblDes);
 			
			
			this.AddControls(this.grid_Auditing);
 			
		}

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region  控件父类型
        #region  Page_PreLoad方法使用的控件
        #endregion
        #region  其他控件

        #region 待处理单据

        /// <summary>
        /// 待处理
        /// </summary>
        private readonly Label lblDes = new Label
        {
            ID = "lblDes",
            Text = "",
            CssClass = "FontBold"
        };

        /// <summary>
        /// 待处理单据展示表格
        /// </summary>
        private readonly TongGrid grid_Auditing = new TongGrid
        {
            ID = "grid_Auditing",
            ReadOnly = false, //可以通过revert恢复单元格值
                AutoGenerateColumns = false, //不自动生成列
                Height = new Unit("250px")
        };

        #endregion
        #endregion
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns off response caching so each visit reads the current task list.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (!IsPostBack)
            {
                string bizCode = Request.QueryString["bizCode"];
                if (string.IsNullOrEmpty(bizCode))
                {
                    // A missing or empty bizCode aborts the page before any service call.
                    throw new Exception("InnerException：No Argument: BizCode");
                }
                IList<WFTask> tmpds = this.GetOriginalDS(bizCode);
                // GetOriginalDS never returns null, so this Count check is enough; an empty result
                // throws instead of showing an empty grid.
                if (tmpds.Count == 0)
                {
                    throw new Exception("InnerException: No InProcess Entity");
                }
                // The table is built before the columns are defined. This order is harmless
                // because the grid binds columns by name.
                DataTable dt = this.ChangeToDT(tmpds);
                this.InitTongGrid();
                this.BindTongGrid(dt);

                // Label text comes from the WF resources under key WF_rand20.
                this.lblDes.Text = this.GetRS("WF_rand20");
            }
        }

        /// <summary>
        /// 界面初始化Grid
        /// </summary>
        private void InitTongGrid()
        {
            // Clears the grid first so a repeated call does not duplicate columns; the grid shows
            // three of the four table columns.
            this.grid_Auditing.Columns.Clear();

            //第一列Code
            TongColumn column = new TongColumn("Code", this.GetRS("WF_rand21"));
            column.ReadOnly = true;
            column.Width = new Unit(120);
            this.grid_Auditing.Columns.Add(column);

            //第二列CreateTime
            column = new TongColumn("CreateTime", this.GetRS("WF_rand22"));
            column.ReadOnly = true;
            column.Width = new Unit(120);
            this.grid_Auditing.Columns.Add(column);

            //第三列NextUsers
            column = new TongColumn("NextUsers", this.GetRS("WF_rand23"));
            column.ReadOnly = true;
            column.Width = new Unit(200);
            this.grid_Auditing.Columns.Add(column);
        }

        /// <summary>
        /// 绑定表格
        /// </summary>
        /// <param name="dt"></param>
        private void BindTongGrid(DataTable dt)
        {
            // Binds by column name, so the table's column order (Code, NextUsers, CreateTime,
            // EntityID) need not match the grid's order.
            this.grid_Auditing.DataSource = dt;
            this.grid_Auditing.DataBind();
        }

        /// <summary>
        /// 获取定制化后的任务中心List
        /// </summary>
        /// <param name="bizCode">任务中心bizCode</param>
        /// <returns></returns>
        private IList<WFTask> GetOriginalDS(string bizCode)
        {
            // A null or empty service result is replaced by a new empty list.
            IList<WFTask> taskList =
                (ServiceFactory.getService() as IWFAuditService).GetInProcessUnHandledWFTasks(bizCode);
            if (taskList == null || taskList.Count == 0)
            {
                return new List<WFTask>();
            }
            return taskList;
        }

        private DataTable CreateDataTable()
        {
            // Columns created without a type default to string. EntityID is filled for each row
            // but has no grid column.
            DataTable tmp = new DataTable();
            DataColumn column = new DataColumn("Code");
            tmp.Columns.Add(column);
            column = new DataColumn("NextUsers");
            tmp.Columns.Add(column);
            column = new DataColumn("CreateTime");
            tmp.Columns.Add(column);
            column = new DataColumn("EntityID");
            tmp.Columns.Add(column);
            return tmp;
        }

        private DataTable ChangeToDT(IList<WFTask> originalDS)
        {
            // First pass: the first task of each entity starts its name entry, and each later task
            // of that entity appends ",name" and records its task ID in existsList. For example,
            // tasks A(E1,U1), B(E1,U2) and C(E2,U3) give E1→"U1,U2" and E2→"U3", with existsList
            // holding B.
            DataTable tmp = this.CreateDataTable();
            List<string> existsList = new List<string>();
            Dictionary<string, string> nextUserDic = new Dictionary<string, string>();
            //编辑下一处理人外层的字典，目的收集所有的单据下一处理人，以便后面设定每一行（单据）信息
            foreach (WFTask task in originalDS)
            {
                if (nextUserDic.Keys.Contains(task.EntityID.ToString()) == false)
                {
                    nextUserDic.Add(task.EntityID.ToString(), task.UserName);
                }
                else
                {
                    existsList.Add(task.ID.ToString());
                    nextUserDic[task.EntityID.ToString()] = nextUserDic[task.EntityID.ToString()] + "," + task.UserName;
                }
            }

            // Second pass: only tasks absent from existsList become rows, so each entity gets one
            // row. In the example, A gives row E1 "U1,U2" and C gives row E2 "U3". Code and
            // CreateTime come from that first task.
            foreach (WFTask task in originalDS)
            {
                if (existsList.Contains(task.ID.ToString()) == false)
                {
                    DataRow dr = tmp.NewRow();
                    dr["EntityID"] = task.EntityID.ToString();
                    // TrimStart removes leading commas. For example, if the first user name is
                    // empty, ",U2" is shown as "U2".
                    dr["NextUsers"] = nextUserDic[task.EntityID.ToString()].TrimStart(new char[] { ',' });
                    dr["CreateTime"] = task.CreateTime;
                    dr["Code"] = task.EntityCode;
                    tmp.Rows.Add(dr);
                }
            }
            return tmp;
        }

        private string GetRS(string keyName)
        {
            // Looks up resource text in the "WF" resource group.
            return ResourceHelper.GetResourceValue("WF", keyName);
        }
    }
}
