/*
 * Supplies the data behind a privilege-assignment page: the archive types that can carry data
 * permissions, a menu tree loaded one level at a time through Ajax calls, a grid of function and
 * field permissions for one user or group, and saving edited permissions. The grid is built in a
 * fixed order: GetGridData calls GetAuthData, which rebuilds the columns of the shared dtbig table
 * and loads authDataTable, optionally appends field columns and merges field rows into that table,
 * and then GenerateGridData writes cells into those named columns. SaveResult parses a
 * comma-separated permission string into a table and passes it to hoa.Auth. It then clears the
 * menu and operation caches and records the changed menu codes for synchronisation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WebControls;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.WebController;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    public partial class Main : PrivilegePageBase
    {
        #region 创建方法

        // 设置权限的类型
        private AuthParaDTO[] SetRTBId()
        {
            // Builds a fixed 20-slot table pairing an id with an archive kind, and every slot from
            // 0 to 19 is filled. Most ids are literal strings, while slots 12 to 14 and 19 are
            // looked up by DTO name at call time. Only slot 19 falls back to "-1" when the
            // looked-up Id is null. Slot 9 also carries the account year currently selected in
            // rcbAccountYear as its Tag, so the result depends on page state.
            AuthParaDTO[] dr = new AuthParaDTO[20];
            // 科目
            dr[0] = new AuthParaDTO() { Id = "240", AuthArchivesEnum = ArchivesEnum.Subject };
            // 存货
            dr[1] = new AuthParaDTO() { Id = "96", AuthArchivesEnum = ArchivesEnum.Inventory };
            // 客商
            dr[2] = new AuthParaDTO() { Id = "78", AuthArchivesEnum = ArchivesEnum.Customer };
            // 费用
            dr[3] = new AuthParaDTO() { Id = "551", AuthArchivesEnum = ArchivesEnum.Expense };
            // 部门
            dr[4] = new AuthParaDTO() { Id = "75", AuthArchivesEnum = ArchivesEnum.Department };
            // 集团往来科目
            dr[5] = new AuthParaDTO() { Id = "241", AuthArchivesEnum = ArchivesEnum.GroupCraccount };
            // 现金流量项目
            dr[6] = new AuthParaDTO() { Id = "94", AuthArchivesEnum = ArchivesEnum.CashFlowPro };
            // 地区
            dr[7] = new AuthParaDTO() { Id = "251", AuthArchivesEnum = ArchivesEnum.Area };
            // 职员
            dr[8] = new AuthParaDTO() { Id = "233", AuthArchivesEnum = ArchivesEnum.Person };
            // 项目
            dr[9] = new AuthParaDTO() { Id = "224", AuthArchivesEnum = ArchivesEnum.Project, Tag = rcbAccountYear.Value };
            // 资产
            dr[10] = new AuthParaDTO() { Id = "601", AuthArchivesEnum = ArchivesEnum.Assets };
            // 卡片
            dr[11] = new AuthParaDTO() { Id = "607", AuthArchivesEnum = ArchivesEnum.AssetCards };

            // 发薪组
            dr[12] = new AuthParaDTO() { Id = dacs.GetDTOInfoByName("WageClassDTO").Id, AuthArchivesEnum = ArchivesEnum.WageClass };

            // 合作方
            dr[13] = new AuthParaDTO() { Id = dacs.GetDTOInfoByName("CPMCopartnerDTO").Id, AuthArchivesEnum = ArchivesEnum.CpmCopartner };
            // 营销组织
            dr[14] = new AuthParaDTO() { Id = dacs.GetDTOInfoByName("MarketingOrganDTO").Id, AuthArchivesEnum = ArchivesEnum.MarketingOrgan };

            // 现金折扣科目 2002
            dr[15] = new AuthParaDTO() { Id = "2002", AuthArchivesEnum = ArchivesEnum.CashDiscountSubject };
            // 存货目录 2005
            dr[16] = new AuthParaDTO() { Id = "2005", AuthArchivesEnum = ArchivesEnum.CatalogTree };
            // 仓库 2003
            dr[17] = new AuthParaDTO() { Id = "2003", AuthArchivesEnum = ArchivesEnum.Warehouse };
            // 商品类别 2001
            dr[18] = new AuthParaDTO() { Id = "2001", AuthArchivesEnum = ArchivesEnum.GoodsClass };
            dr[19] = new AuthParaDTO() { Id = ServiceFactory.getService<Ufida.T.EAP.Interface.IDTODictService>().getDtoByName("SubmitTaskDTO").Id ?? "-1", AuthArchivesEnum = ArchivesEnum.PreAccountTask };
            return dr;
        }

        /// <summary>
        /// Returns a three-item list: [0] the display names joined by ';', [1] an ArrayList of
        /// DTOs, [2] "id_name_OnlyRead" tokens joined by ';'. For example, rows (id 5, name blank,
        /// code "A01", OnlyRead 1) and (id 7, name "Sales", OnlyRead 0) give "A01;Sales", two DTOs
        /// and "5_A01_1;7_Sales_0". When no row matches, both strings are "" and the DTO list is
        /// empty.
        /// </summary>
        private IList GetArchiveValue(DataTable dtReal, int ArchivesType, int type)
        {
            IList valueList = new ArrayList();
            StringBuilder value = new StringBuilder();
            StringBuilder idValue = new StringBuilder();

            IList Daos = new ArrayList();
            // Both values are ints, so the filter string needs no quoting. It selects rows that
            // match the archive type and the sub-type together.
            string condition = "ArchivesType=" + ArchivesType.ToString() + " AND type=" + type.ToString();
            DataRow[] dr = dtReal.Select(condition);

            for (int i = 0; i < dr.Length; i++)
            {
                value.Append(dr[i]["name"].ToString().Trim() == "" ? dr[i]["code"].ToString().Trim() : dr[i]["name"].ToString().Trim());
                value.Append(";");

                Ufida.T.EAP.Domains.DTO dtoTemp = new Ufida.T.EAP.Domains.DTO();
                dtoTemp.ID = dr[i]["id"];
                dtoTemp.Name = dr[i]["name"].ToString().Trim() == "" ? dr[i]["code"].ToString().Trim() : dr[i]["name"].ToString().Trim();
                // The DTO's Code is left empty. The code column only shows through the name
                // fallback.
                dtoTemp.Code = string.Empty;
                Daos.Add(dtoTemp);
                idValue.Append(dtoTemp.ID?.ToString() + "_" + dtoTemp.Name + "_" + dr[i]["OnlyRead"]?.ToString() + ";");
            }
            // Every entry was followed by ';', so trimming the end removes the final separator.
            valueList.Add(value.ToString().TrimEnd(';'));
            valueList.Add(Daos);
            valueList.Add(idValue.ToString().TrimEnd(';'));
            return valueList;
        }

        /// <summary>
        /// Joins the names of the matching rows with ';' and adds no trailing separator. A blank
        /// name still becomes an empty entry.
        /// </summary>
        private string GetArchiveTable(DataTable dtReal, int Type, int SubType)
        {
            StringBuilder value = new StringBuilder();
            string condition;
            // Only types above 3 are also filtered by sub-type. For types 3 and below, SubType is
            // ignored, so Type 2 with SubType 9 gives just "ArchivesType=2".
            if (Type > 3)
            {
                condition = "ArchivesType=" + Type.ToString() + " AND type=" + SubType.ToString();
            }
            else
            {
                condition = "ArchivesType=" + Type.ToString();
            }
            DataRow[] dr = dtReal.Select(condition);

            for (int i = 0; i < dr.Length; i++)
            {
                value.Append(dr[i]["name"].ToString().Trim());
                if (i < dr.Length - 1)
                {
                    value.Append(";");
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Same row filter as GetArchiveTable, but returns the ids joined by commas, for example
        /// "3,4". With Type 10 it returns "AA_Account:3,AA_Account:4". No matching rows gives "".
        /// </summary>
        private string GetArchiveIdString(DataTable dtReal, int Type, int SubType)
        {
            StringBuilder value = new StringBuilder();
            string condition;
            if (Type > 3)
            {
                condition = "ArchivesType=" + Type.ToString() + " AND type=" + SubType.ToString();
            }
            else
            {
                condition = "ArchivesType=" + Type.ToString();
            }
            DataRow[] dr = dtReal.Select(condition);

            for (int i = 0; i < dr.Length; i++)
            {
                // For type 10 each id gets the "AA_Account:" prefix. Each id is followed by ',',
                // and the trailing comma is trimmed below.
                if (Type == 10)
                {
                    value.Append("AA_Account:" + dr[i]["id"]?.ToString() + ",");
                }
                else
                {
                    value.Append(dr[i]["id"]).Append(",");
                }
            }
            string returnStr = value.ToString();
            if (returnStr != "")
            {
                returnStr = returnStr.TrimEnd(',');
            }
            return returnStr;
        }
        #endregion

        /// <summary>
        /// Flattens every menu from ms.FindAll into ID/ParentID/Text rows. ID comes from the Code
        /// column.
        /// </summary>
        private DataTable CreateMenu()
        {
            DataTable menuTable = new DataTable();
            menuTable.Columns.Add("ID");
            menuTable.Columns.Add("ParentID");
            menuTable.Columns.Add("Text");
            DataTable dt = ms.FindAll().DataTable;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string supMenuId = dt.Rows[i]["SupMenuID"].ToString();
                // A menu becomes a root with a null ParentID when its Grade is DBNull or 0, even
                // if SupMenuID has a value. For example, Grade 0 with SupMenuID "X" gives no
                // parent. Any other grade keeps SupMenuID as the parent.
                if (dt.Rows[i]["Grade"] != System.DBNull.Value)
                {
                    if (Convert.ToInt32(dt.Rows[i]["Grade"]) == 0)
                    {
                        supMenuId = null;
                    }
                }
                else
                {
                    supMenuId = null;
                }
                menuTable.Rows.Add(new object[] { dt.Rows[i]["Code"].ToString(), supMenuId, dt.Rows[i]["Name"].ToString() });
            }
            return menuTable;
        }

        /// <summary>
        /// Copies the menu tree as it stands. ParentID is typed String so that a DBNull parent can
        /// be stored as null.
        /// </summary>
        private DataTable CreateMenuTree()
        {
            DataTable menuTable = new DataTable();
            menuTable.Columns.Add("ID");
            menuTable.Columns.Add("ParentID", typeof(String));
            menuTable.Columns.Add("Text");
            DataTable dt = ms.GetMenuTreeDS().DataTable;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                String supMenuId = null;
                if (dt.Rows[i]["ParentID"] != System.DBNull.Value)
                {
                    supMenuId = dt.Rows[i]["ParentID"].ToString();
                }
                menuTable.Rows.Add(new object[] { dt.Rows[i]["ID"].ToString(), supMenuId, dt.Rows[i]["Text"].ToString() });
            }
            return menuTable;
        }

        private void SetMemberManagementMode()
        {
            // The unboxing cast needs the account value to come back as a boxed bool. A null or
            // any other type throws.
            this.memberManagementMode = (bool)accInfo.GetAccValue(typeof(bool), "MemberManagementMode");
        }

        private void SetIsHeadQuarters(string actorID)
        {
            // The second flag is true when the actor is not the head marketing organisation.
            isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();
            isFilterHeadQuartersData = !jm.IsHeadMarketingOrgan(actorID);
        }

        #region 创建左边控件内容

        /// <summary>
        /// Returns the child nodes of the menu id in value, or the top-level nodes when value is
        /// "root". The rows are first limited by a visibility condition chosen from the actor. Each
        /// node's IsLeaf is false as soon as any row names it as parent.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public List<Ufida.T.BAP.Web.Base.TreeNodeInfo> LoadTreeNodes(string value, string actorID)
        {
            // 集团账套下取消标准账套的展示
            if (value.Equals("66", StringComparison.CurrentCultureIgnoreCase))
            {
                var para = acoption.GetAccountInfo("SM", "StdAccount");
                // For value "66", the list comes back empty when the SM option StdAccount is "1".
                // No filtering is done in that case.
                if (para != null && para.Value == "1")
                {
                    return new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>();
                }
            }
            // "1=1" matches every row. It stays in force only when the actor id finds no user.
            string condition = "1=1";
            //这里要加上前面用户可见性的过滤
            string cond = this.functionAuth.GetFilterCantAuth(actorID);
            string mulitOrgCond = this.functionAuth.GetFinanceMultiOrganMenueAuthSql(actorID);
            var user = this.userSrv.FindById(actorID);
            if (user != null)
            {
                var mulitOrgOption = this.functionAuth.MulitOrgOptionValues();
                //超级管理员合并报表可见
                if (user.ID.ToString() == "15")
                {
                    if (mulitOrgOption.Item1 || mulitOrgOption.Item2 || mulitOrgOption.Item3)
                    {
                        if (!mulitOrgOption.Item3)
                        {
                            condition = cond;
                        }
                        else if(!mulitOrgOption.Item1 && !mulitOrgOption.Item2)
                        {
                            condition = mulitOrgCond;
                        }
                        else
                        {
                            condition = $" ({cond}) or ({mulitOrgCond})";
                        }
                    }
                    else
                    {
                        condition = "1=2";
                    }
                }
                else if (user.Code == "500")
                {
                    // Code "500" sees the normal filter minus the finance multi-org menu ids. Code
                    // "501" sees only the multi-org menus.
                    condition = cond + $" and id not in({string.Join(",", Ufida.T.EAP.Privilege.DTO.ConstantVar.FinanceMultiOrganMenus)})";
                }
                else if (user.Code == "501")
                {
                    condition = mulitOrgCond;
                }
                else
                {
                    condition = cond;
                }
            }

            DataTable menuTree = this.ms.GetMenuTreeDS().DataTable;
            // Filters with the chosen condition and orders by ShowIndex. The leaf checks below
            // scan the unfiltered menuTree, so a node counts as a branch even when all of its
            // children are filtered out.
            DataRow[] rows = menuTree.Select(condition, "ShowIndex asc");
            List<Ufida.T.BAP.Web.Base.TreeNodeInfo> list = new List<Ufida.T.BAP.Web.Base.TreeNodeInfo>();
            foreach (DataRow r in rows)
            {
                Ufida.T.BAP.Web.Base.TreeNodeInfo info = new Ufida.T.BAP.Web.Base.TreeNodeInfo();
                // Root mode keeps only rows whose ParentID is DBNull. The continue stops those
                // rows from also being matched as children of the string "root".
                if (value == "root")
                {
                    if (r["ParentID"] is DBNull)
                    {
                        info.Value = r["ID"].ToString();
                        info.Text = r["Text"].ToString();
                        info.IsLeaf = true;
                        foreach (DataRow item in menuTree.Rows)
                        {
                            if (item["ParentID"].ToString() == r["ID"].ToString())
                            {
                                info.IsLeaf = false;
                                break;
                            }
                        }
                        list.Add(info);
                    }
                    continue;
                }

                // A DBNull ParentID converts to "", so a value of "" also returns the root rows.
                if (r["ParentID"].ToString() == value)
                {
                    info.Value = r["ID"].ToString();
                    info.Text = r["Text"].ToString();
                    info.IsLeaf = true;
                    foreach (DataRow item in menuTree.Rows)
                    {
                        if (item["ParentID"].ToString() == r["ID"].ToString())
                        {
                            info.IsLeaf = false;
                            break;
                        }
                    }
                    list.Add(info);
                }
            }
            return list;

        }
        #endregion

        #region 生成功能权限列表
        /// <summary>
        /// Clears every column and row of dtbig, so it has to run first in each grid build. It adds
        /// the function-name column (its caption comes from a resource) and then one column per
        /// distinct operation title in tabIndex order, captioned with privilegeName.
        /// </summary>
        private void GenerateFuncColumn(IList<string> menuCodeList)
        {
            DataTable dtRights = this.ms.FindOperationList(menuCodeList).DataTable;
            DataTable dtColumn = GetFuncColumn(dtRights);
            dtbig.Columns.Clear();
            dtbig.Rows.Clear();
            DataColumn firstCol = new DataColumn();
            firstCol.ColumnName = ResourceHelper.GetResourceValue("Privilege", "FunctionName");
            dtbig.Columns.Add(firstCol);

            foreach (DataRow dr in dtColumn.Select("", "tabIndex"))
            {
                DataColumn col = new DataColumn();
                col.ColumnName = dr["title"].ToString();
                col.Caption = dr["privilegeName"].ToString();
                dtbig.Columns.Add(col);
            }
        }

        private void GetFuncAuthData(string userID, IList<string> menuCodes)
        {
            // Replaces authDataTable on each call. GetFieldAuthData later merges field rows into
            // this same table.
            this.authDataTable = this.hoa.GetFunctionAuthInfo(userID, menuCodes).DataTable;
        }

        private void GetFuncData(string userID, IList<string> menuCodes)
        {
            this.GenerateFuncColumn(menuCodes);
            this.GetFuncAuthData(userID, menuCodes);
        }

        /// <summary>
        /// paraSome[0] selects the menu codes and paraSome[1] decides whether field permissions are
        /// loaded. Only "0" skips them, and the array needs at least two items. The target user is
        /// usId when it is set, otherwise the request's "ID" parameter.
        /// </summary>
        private void GetAuthData(string[] paraSome)
        {
            IList<string> list = this.ms.GetMenuCodeList(paraSome[0]);
            string requestId = Convert.ToString(base.Request.Params["ID"]);
            string userID = string.Empty;
            if (string.IsNullOrEmpty(usId))
            {
                userID = requestId;
            }
            else
            {
                userID = usId;
            }
            this.GetFuncData(userID, list);
            if (paraSome[1] != "0")
            {
                this.GetFieldData(userID, list);
            }
        }

        private void GetFieldData(string userID, IList<string> menuCodes)
        {
            this.GenerateFieldColumn(menuCodes);
            this.GetFieldAuthData(userID, menuCodes);
        }

        private void GetFieldAuthData(string userID, IList<string> menuCodes)
        {
            DataTable field = this.fas.GetBusinessFieldAuth(userID, menuCodes).DataTable;          
            // Merge adds the field rows, and any columns the function table lacks, to
            // authDataTable. It therefore has to run after GetFuncAuthData.
            this.authDataTable.Merge(field);
        }

        /// <summary>
        /// Appends field columns after the function columns. Each distinct title gets a plain
        /// column when the title is non-empty, plus title_Read and/or title_Edit when that field
        /// supports reading or editing. DataTable rejects duplicate column names, so field titles
        /// must not repeat function titles.
        /// </summary>
        private void GenerateFieldColumn(IList<string> menuCodeList)
        {
            DataTable dtFields = this.ms.FindFieldList(menuCodeList).DataTable;
            DataTable dtColumn = GetFieldColumn(dtFields);
            for (int i = 0; i < dtColumn.Rows.Count; i++)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = dtColumn.Rows[i]["title"].ToString();
                col.Caption = dtColumn.Rows[i]["privilegeName"].ToString();
                if (col.ColumnName != "")
                {
                    dtbig.Columns.Add(col);
                }
                if (Convert.ToBoolean(dtColumn.Rows[i]["isHasRead"]))
                {
                    DataColumn colRead = new DataColumn();
                    colRead.ColumnName = dtColumn.Rows[i]["title"].ToString() + "_Read";
                    if (colRead.ColumnName != "")
                    {
                        dtbig.Columns.Add(colRead);
                    }
                }
                if (Convert.ToBoolean(dtColumn.Rows[i]["isHasUpdate"]))
                {
                    DataColumn colUpdate = new DataColumn();
                    colUpdate.ColumnName = dtColumn.Rows[i]["title"].ToString() + "_Edit";
                    if (colUpdate.ColumnName != "")
                    {
                        dtbig.Columns.Add(colUpdate);
                    }
                }
            }
        }
        #endregion

        #region  生成权限数据

        /// <summary>
        /// Columns are built and data loaded before GenerateGridData writes cells into columns by
        /// name.
        /// </summary>
        private void GetGridData(string[] paraSome)
        {
            this.GetAuthData(paraSome);
            this.GenerateGridData();
        }

        /// <summary>
        /// Walks authDataTable in menuIndex order and packs each run of rows with the same menuCode
        /// into one dtbig row. This relies on the sort keeping one menu's rows together. Each cell
        /// holds "privilegeName_AuthType_menuCode_state", and field cells add "_Read" or "_Update"
        /// plus a privilege type.
        /// </summary>
        private void GenerateGridData()
        {
            if (this.authDataTable.Rows.Count > 0)
            {
                DataRow[] rows = this.authDataTable.Select("", "menuIndex");
                // The row-count check above makes rows[0] safe. str holds the menu code of the row
                // currently being filled.
                string str = rows[0]["menuCode"].ToString();
                DataRow row = dtbig.NewRow();
                for (int i = 0; i < rows.Length; i++)
                {
                    if (rows[i]["menuCode"].ToString() == str)
                    {
                        // A DBNull AuthState writes state 2. For field rows (AuthType "1") it uses
                        // the suffix "_0". For example, a function row "Save" of menu "M01" with
                        // AuthType "0" gives "Save_0_M01_2" in its title column.
                        if (rows[i]["AuthState"] is DBNull)
                        {
                            if (rows[i]["AuthType"].ToString() == "1")
                            {
                                if (Convert.ToBoolean(rows[i]["ishasread"]))
                                {
                                    string columnName = rows[i]["title"].ToString() + "_Read";
                                    row[columnName] = rows[i]["privilegeName"].ToString() + "_" + rows[i]["AuthType"].ToString() + "_" + rows[i]["menuCode"].ToString() + "_2_Read_0";
                                }
                                if (Convert.ToBoolean(rows[i]["ishasupdate"]))
                                {
                                    string columnName = rows[i]["title"].ToString() + "_Edit";
                                    row[columnName] = rows[i]["privilegeName"].ToString() + "_" + rows[i]["AuthType"].ToString() + "_" + rows[i]["menuCode"].ToString() + "_2_Update_0";
                                }
                            }
                            else if (rows[i]["privilegeName"].ToString() != "")
                            {
                                row[rows[i]["title"].ToString()] = rows[i]["privilegeName"].ToString() + "_" + rows[i]["AuthType"].ToString() + "_" + rows[i]["menuCode"].ToString() + "_2";
                            }
                        }
                        else if (rows[i]["AuthType"].ToString() == "1")
                        {
                            // With AuthState present, privilegetype "1" gives read state 1 and
                            // update state 2, and any other type gives 1 for both. For example,
                            // title "Price", name "P1", menu "M01", privilegetype "1" gives
                            // Price_Read "P1_1_M01_1_Read_1" and Price_Edit "P1_1_M01_2_Update_1".
                            int authStatus_read = 2;
                            int authStatus_update = 2;
                            if (rows[i]["privilegetype"].ToString() == "1")
                            {
                                authStatus_read = 1;
                            }
                            else
                            {
                                authStatus_read = 1;
                                authStatus_update = 1;
                            }
                            if (Convert.ToBoolean(rows[i]["ishasread"]))
                            {
                                string columnName = rows[i]["title"].ToString() + "_Read";
                                row[columnName] = rows[i]["privilegeName"].ToString() + "_" + rows[i]["AuthType"].ToString() + "_" + rows[i]["menuCode"].ToString() + "_" + authStatus_read + "_Read_" + rows[i]["privilegetype"].ToString();
                            }
                            if (Convert.ToBoolean(rows[i]["ishasupdate"]))
                            {
                                string columnName = rows[i]["title"].ToString() + "_Edit";
                                row[columnName] = rows[i]["privilegeName"].ToString() + "_" + rows[i]["AuthType"].ToString() + "_" + rows[i]["menuCode"].ToString() + "_" + authStatus_update + "_Update_" + rows[i]["privilegetype"].ToString();
                            }
                        }
                        else if (rows[i]["privilegeName"].ToString() != "")
                        {
                            row[rows[i]["title"].ToString()] = rows[i]["privilegeName"].ToString() + "_" + rows[i]["AuthType"].ToString() + "_" + rows[i]["menuCode"].ToString() + "_1";
                        }
                        // The final row is only added here, because no later code change will
                        // flush it.
                        if (i == (rows.Length - 1))
                        {
                            row[ResourceHelper.GetResourceValue("Privilege", "FunctionName")] = rows[i]["Name"].ToString();
                            dtbig.Rows.Add(row);
                        }
                    }
                    else
                    {
                        // When the menu code changes, the finished row takes its name from the
                        // previous row and is added. i-- with continue then reprocesses the
                        // current row into the new empty row.
                        row[ResourceHelper.GetResourceValue("Privilege", "FunctionName")] = rows[i - 1]["Name"].ToString();
                        dtbig.Rows.Add(row);
                        row = dtbig.NewRow();
                        str = rows[i]["menuCode"].ToString();
                        i--;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts operations by title and keeps the first row of each run of equal titles, copying
        /// its TabIndex and privilegeName. For example, titles A, A, B give two entries. Because of
        /// the sort, every kept title is distinct.
        /// </summary>
        private DataTable GetFuncColumn(DataTable dtFun)
        {
            DataTable dtTemp = new DataTable("fdsa");
            dtTemp.Columns.Add("title", typeof(String));
            dtTemp.Columns.Add("tabIndex", typeof(Int32));
            dtTemp.Columns.Add("privilegeName", typeof(String));

            String temp = null;
            foreach (DataRow dr in dtFun.Select("", "title"))
            {
                if (temp == null || !ColumnEqual(temp, dr["title"].ToString()))
                {
                    DataRow drTemp = dtTemp.NewRow();
                    temp = dr["title"].ToString();
                    drTemp["title"] = temp;
                    drTemp["tabIndex"] = dr["TabIndex"];
                    drTemp["privilegeName"] = dr["privilegeName"];
                    dtTemp.Rows.Add(drTemp);
                }
            }

            return dtTemp;
        }

        /// <summary>
        /// Deduplicates field rows by title like GetFuncColumn. isHasRead comes from the first row
        /// of a title only, but isHasUpdate becomes true if any row with that title has it. The
        /// flag strings must parse as "True" or "False", or Convert throws.
        /// </summary>
        private DataTable GetFieldColumn(DataTable dtField)
        {
            DataTable dtTemp = new DataTable("fdsa");
            dtTemp.Columns.Add("title", typeof(String));
            dtTemp.Columns.Add("isHasRead", typeof(Boolean));
            dtTemp.Columns.Add("isHasUpdate", typeof(Boolean));
            dtTemp.Columns.Add("privilegeName", typeof(String));
            String temp = null;
            int index = 0;
            foreach (DataRow dr in dtField.Select("", "title"))
            {
                if (temp == null || !ColumnEqual(temp, dr["title"].ToString()))
                {
                    DataRow drTemp = dtTemp.NewRow();
                    temp = dr["title"].ToString();
                    drTemp["title"] = dr["title"].ToString();
                    drTemp["isHasRead"] = Convert.ToBoolean(dr["isHasRead"].ToString());
                    drTemp["isHasUpdate"] = Convert.ToBoolean(dr["isHasUpdate"].ToString());
                    drTemp["privilegeName"] = dr["privilegeName"].ToString();
                    dtTemp.Rows.Add(drTemp);
                    index++;
                }
                else
                {
                    if (ColumnEqual(temp, dr["title"].ToString()) && Convert.ToBoolean(dr["isHasUpdate"]))
                    {
                        // index always points one past the last added row. The "True" string is
                        // converted by the Boolean column.
                        dtTemp.Rows[index - 1]["isHasUpdate"] = "True";
                    }
                }
            }

            return dtTemp;
        }

        private bool ColumnEqual(string a, string b)
        {
            // string.Equals(string) compares ordinally and case-sensitively. a must not be null,
            // which the callers ensure by testing temp for null first.
            return a.Equals(b);
        }

        #endregion

        #region 保存权限
        /// <summary>
        /// Saves permissions for ActorID from AuthArray, a comma-separated list of
        /// underscore-separated tokens. Both failure results are a SessionException: the caller
        /// must be logged in and must be an account administrator.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public object SaveResult(string AuthArray, string ActorID, string IsUserGroup, bool IsControlFie)
        {
            Ufida.T.EAP.DataStruct.Context.UserInfo currentUser = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            if (!currentUser.IsLogin)
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException();
            }
            if (!currentUser.IsAccountAdmin)
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException();
            }
            string[] xx = AuthArray.Split(',');
            DataTable dtAuth = new DataTable();
            // An empty string logs the action and goes through dacs.Create with an empty value
            // instead. hoa.Auth is not called, no cache is reset and nothing is recorded for sync.
            if (AuthArray == "")
            {
                oprtLog.AddLog(BringType.SYS, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "FunctionAuth"), Status.Success, "", "");
                return new { Result = dacs.Create(ActorID, "", IsControlFie), Table = "" };
            }

            Dictionary<string, string> unitValues = new Dictionary<string, string>();
            string divisorKey = string.Empty;
            // The key is the token minus its last character, so a later token that differs only in
            // its final state digit replaces an earlier one. An empty token, for example from a
            // trailing comma, makes Substring throw.
            for (int i = 0; i < xx.Length; i++)
            {
                divisorKey = xx[i].Substring(0, xx[i].Length - 1);
                if (unitValues.ContainsKey(divisorKey))
                {
                    unitValues.Remove(divisorKey);
                }
                unitValues.Add(divisorKey, xx[i]);
            }

            DataColumn dc0 = new DataColumn();
            dc0.DataType = Type.GetType("System.String");
            dc0.ColumnName = "OperationID";
            dtAuth.Columns.Add(dc0);
            DataColumn dc1 = new DataColumn();
            dc1.DataType = Type.GetType("System.String");
            dc1.ColumnName = "ActorID";
            dtAuth.Columns.Add(dc1);
            DataColumn dc2 = new DataColumn();
            dc2.DataType = Type.GetType("System.String");
            dc2.ColumnName = "Code";
            dtAuth.Columns.Add(dc2);
            DataColumn dc3 = new DataColumn();
            dc3.DataType = Type.GetType("System.String");
            dc3.ColumnName = "IsUserGroup";
            dtAuth.Columns.Add(dc3);
            DataColumn dc4 = new DataColumn();
            dc4.DataType = Type.GetType("System.String");
            dc4.ColumnName = "AuthState";
            dtAuth.Columns.Add(dc4);
            DataColumn dc5 = new DataColumn();
            dc5.DataType = Type.GetType("System.String");
            dc5.ColumnName = "Type";
            dtAuth.Columns.Add(dc5);
            DataColumn dc6 = new DataColumn();
            dc6.DataType = Type.GetType("System.String");
            dc6.ColumnName = "FieldType";
            dtAuth.Columns.Add(dc6);

            IList<string> funcMenuCodes = new List<string>();
            IList<string> fieldMenuCodes = new List<string>();
            foreach (string value in unitValues.Values)
            {
                // Each token needs at least four parts: [0] operation id, [1] kind, [2] menu code,
                // [3] state. For example, "Op7_Fun_M01_1" gives OperationID Op7, Code M01, Type 0,
                // AuthState "0".
                string[] xxx = value.Split('_');
                DataRow dr = dtAuth.NewRow();
                dr["OperationID"] = xxx[0];
                dr["ActorID"] = ActorID;
                dr["Code"] = xxx[2];
                // Only the exact string "Group" stores IsUserGroup "0". Anything else stores "1".
                if (IsUserGroup == "Group")
                {
                    dr["IsUserGroup"] = "0";
                }
                else
                {
                    dr["IsUserGroup"] = "1";
                }
                // State "0" is stored as AuthState "2", and any other state as "0".
                if (xxx[3] == "0")
                {
                    dr["AuthState"] = "2";
                }
                else
                {
                    dr["AuthState"] = "0";
                }
                // Kind "Fun" or "0" marks a function permission. Any other kind is a field
                // permission whose FieldType is the raw state part. Each kind collects its menu
                // codes for the sync step.
                if (xxx[1] == "Fun" || xxx[1] == "0")
                {
                    dr["Type"] = "0";
                    funcMenuCodes.Add(xxx[2]);
                }
                else
                {
                    dr["Type"] = "1";
                    dr["FieldType"] = xxx[3];
                    fieldMenuCodes.Add(xxx[2]);
                }
                dtAuth.Rows.Add(dr);
            }

            Ufida.T.EAP.Privilege.Interface.IUserService svc = ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IUserService>();
            // The actor must resolve to a user, because its Name is read for the log text.
            Ufida.T.EAP.Privilege.UserDTO userDto = svc.FindById(ActorID);
            var logContent = string.Empty;
            if (IsControlFie)
            {
                logContent = "操作员:" + userDto.Name + "功能授权，字段授权";
            }
            else
            {
                logContent = "操作员:" + userDto.Name + "功能授权";
            }
            this.oprtLog.AddLog(BringType.SYS, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "FunctionAuth"), Status.Success, "", logContent);
            Ufida.T.EAP.Data.UFTable user = jn.FindUser(ActorID);
            IList<string> actorIds = new List<string>();
            // Vouchers are reset for every UserId that FindUser returns, and those ids are
            // collected without duplicates. When no rows come back, only ActorID itself is reset,
            // and actorIds stays empty for the cloud sync.
            if (user.DataTable.Rows.Count > 0)
            {
                foreach (DataRow dr in user.DataTable.Rows)
                {
                    var userId = dr["UserId"].ToString();
                    Ufida.T.EAP.WebController.VoucherHelper.ResetVoucherByUserID(userId);
                    if (!actorIds.Contains(userId))
                    {
                        actorIds.Add(userId);
                    }
                }
            }
            else
            {
                Ufida.T.EAP.WebController.VoucherHelper.ResetVoucherByUserID(ActorID);
            }
            string ErrorMessage = string.Empty;
            // The caches below are reset whether or not Auth succeeded. ErrorMessage is returned
            // as Table.
            bool bOk = this.hoa.Auth(ActorID, dtAuth, IsControlFie, false, out ErrorMessage);

            //功能可见性改了，菜单页缓存也需要刷新下
            this.ms.ResetMenuCache();
            ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IOperationService>().ResetOperationCache();

            // Only cloud deployments also sync the privilege caches, first for the collected user
            // ids and then for ActorID.
            if (Ufida.T.EAP.Aop.Server.ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.Cloud)
            {
                Ufida.T.EAP.Privilege.Interface.IPrivilegeCacheService svcPriCache = ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IPrivilegeCacheService>();
                svcPriCache.SynCache(actorIds, true, true);
                svcPriCache.SynFuncAuthAndFieldCache(ActorID);
            }

            // 回写 Eap_SyncFuncAndFieldAuth
            var accountService = ServiceFactory.getService<Ufida.T.SM.Interface.ISMRetailService>();
            // ActorID must be numeric here or Convert throws, and this happens after Auth has
            // already run.
            int actorIdx = Convert.ToInt32(ActorID);
            if (funcMenuCodes.Count > 0)
            {
                // Distinct drops the duplicates added once per token. Mode 0 records function menu
                // codes and mode 1 records field menu codes.
                funcMenuCodes = funcMenuCodes.Distinct().ToList();
                var funcMenuCodesStr = string.Join(",", funcMenuCodes);
                accountService.AddOrUpdateSyncUserFuncAuthData(actorIdx, funcMenuCodes, 0);
                log.Warn("将功能权限变更数据更新到Eap_SyncFuncAndFieldAuth表中，ActorID" + ActorID + "。funcMenuCodes：" + funcMenuCodesStr);
            }
            if (fieldMenuCodes.Count > 0)
            {
                fieldMenuCodes = fieldMenuCodes.Distinct().ToList();
                var fieldMenuCodesStr = string.Join(",", fieldMenuCodes);
                accountService.AddOrUpdateSyncUserFuncAuthData(actorIdx, fieldMenuCodes, 1);
                log.Warn("将字段权限变更数据更新到Eap_SyncFuncAndFieldAuth表中，ActorID" + ActorID + "。fieldMenuCodes：" + fieldMenuCodesStr);
            }

            // Same anonymous shape as the empty-input return, so the caller reads Result and Table
            // in both cases.
            return new { Result = bOk, Table = ErrorMessage };
        }
        #endregion
    }
}
