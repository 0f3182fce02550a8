/*
 * Shows a filter page for choosing export conditions for a voucher and returns the resulting SQL
 * where clause to the opening window as script. Page_Load picks the search scheme name from the
 * VoucherName and type query values and wires two bind handlers on the search control. Before
 * binding, values saved in the session under the scheme name are merged into the plan; after
 * binding, range reference boxes are restricted according to the voucher. ButtOK_Click saves the
 * chosen plan and builds the where clause. For type "10" it uses GetWhere, which rewrites the
 * field names of the system default plan into paths under the voucher's DTO.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Cache.Interface;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.AopBase;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.WebControls;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS {
	public class Filter : BasePage {
        /// <summary>
        /// 控件
        /// </summary>
        readonly HtmlForm Form1 = new HtmlForm { ID = "Form1" };
        /// <summary>
        /// These hidden boxes keep the query's type and voucher name for the OK postback, and
        /// ButtOK_Click reads them instead of the query string.
        /// </summary>
        readonly TextBox txtType = new TextBox { ID = "txtType", Visible = false };
        readonly TextBox txtVoucher = new TextBox { ID = "txtVoucher", Visible = false };
		readonly SimpleSearchControl CommonSearchControl1 = new SimpleSearchControl { ID = "CommonSearchControl1", IsAutoValidation = true };
        /// <summary>
        /// The filter-set button only opens the search control's client-side window; return false
        /// stops a postback.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btFilterSet = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btFilterSet", OnClientClick = "window['CommonSearchControl1'].ShowFilterSetWindow();return false;", CssClass = "btn_normal big" };
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ButtOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "ButtOK", AccessKey = "o", CssClass = "btn_normal big" };
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ButtCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "ButtCancel", AccessKey = "c", CssClass = "btn_normal big" };
        /// <summary>
        /// ButtOK_Click uses ss to build the where clause when the type is not "10".
        /// </summary>
        readonly ISearchService ss = (ISearchService)ServiceFactory.getService();
		protected override void Page_PreLoad() {
			this.AddControls(this.Form1);
            this.AddControls(this.txtType);
            this.AddControls(this.txtVoucher);
			this.AddControls(this.CommonSearchControl1);
            this.btFilterSet.Text = this.GetGlobalResourceObject("Account", "Account1166") as string;
			this.AddControls(this.btFilterSet);
            this.ButtOK.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip") as string;
            this.ButtOK.Text = this.GetGlobalResourceObject("Common", "CommonOK") as string;
			this.AddControls(this.ButtOK);
            this.ButtCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip") as string;
            this.ButtCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel") as string;
			this.AddControls(this.ButtCancel);
		}
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "Resources.Account.Account1149", Text = GetGlobalResourceObject("Account", "Account1149") });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Expires = -1;
			Ufida.T.EAP.WebController.AjaxHelper.Register();

            // Cancel closes the window on the client, without a postback.
            this.ButtCancel.Attributes["onclick"] = "window.close();return false;";
			string voucherName = Request.QueryString["VoucherName"];
            string type = Request.QueryString["type"];
            // Without a VoucherName in the query, none of the setup below runs, so the search
            // control gets no SearchName and no bind handlers.
            if (voucherName != null)
            {
                //track包单据导出excel问题
                string searchName = string.Empty;
                string dafaultFilterName = string.Empty;
                // Only type "10" looks up the list search scheme tied to the voucher's type. It
                // also stores the type and voucher name in the hidden boxes, so ButtOK_Click can
                // take the GetWhere path.
                if (type == "10")
                {
                    txtType.Text = type;
                    txtVoucher.Text = voucherName;
                    var voucherType = (ServiceFactory.getService() as IVoucherTypeService).GetVoucherTypeByVoucherName(voucherName);
                    searchName = (ServiceFactory.getService() as ISearchService).GetVoucherListSearchInfoName(voucherType);
                }
                //track包UA方案还是用的库图方案,与普通单据导出不一致
                if (searchName != null && !string.IsNullOrWhiteSpace(searchName))
                {
                    dafaultFilterName = searchName;
                }
                else
                {
                    dafaultFilterName = voucherName + "_ExportCondition";
                }
                this.CommonSearchControl1.SearchName = dafaultFilterName;
                this.CommonSearchControl1.SearchStyle = SearchStyle.SearchCondition;
                // Both handlers are attached before the SearchControlManager is built. The Before
                // handler merges session values into the plan, and the After handler restricts
                // reference boxes.
                this.CommonSearchControl1.BeforeBindSearchPlan += new EventHandler(this.CommonSearchControl1_OnPrepareSetSearchPlan);
                this.CommonSearchControl1.AfterBindSearchPlan += new EventHandler(this.CommonSearchControl1_AfterBindSearchPlan);
									
				// 创建SearchControlManager对象，用于处理客户增加和修改时输入客户编码初始化过滤条件
				new SearchControlManager(this.CommonSearchControl1, this.CommonSearchControl1.SearchName, this.CommonSearchControl1.SearchStyle);
                //存货方案特殊处理,修改编码的查询范围和流水号的长度保持一致
                if (this.CommonSearchControl1.SearchName.ToLower() == "DocImportExport_ExportCondition".ToLower())
                {
                    FilterControl control = null;
                    // Takes the first filter whose field name is "Code", ignoring case. When there
                    // is none, or it is not a between-range filter, nothing is changed.
                    foreach (FilterControl item in this.CommonSearchControl1.FilterControls)
                    {
                        if (item.PlanItem.SearchItem.FieldName.ToLower() == "Code".ToLower())
                        {
                            control = item;
                            break;
                        }
                    }
                    if (control != null && control.PlanItem.SearchItem.IsBetween)
                    {
                        TextBox txtBegin = control.SearcherControl1 as TextBox;
                        TextBox txtEnd = control.SearcherControl2 as TextBox;

                        // Both ends of the code range get a MaxLength equal to the serial-number
                        // length, plus client onchange handlers.
                        int digit = this.GetOrdinalNumberLength();
                        txtBegin.MaxLength = digit;
                        txtEnd.MaxLength = digit;
                        txtBegin.Attributes.Add("onchange", "OnDocCodeValueChange1()");
                        txtEnd.Attributes.Add("onchange", "OnDocCodeValueChange2()");
                    }
                }
            }
        }

        void CommonSearchControl1_AfterBindSearchPlan(object sender, EventArgs e)
        {
            AccountOperation();
        }

        /// <summary>
        /// 获取流水号的长度
        /// </summary>
        /// <returns></returns>
        private int GetOrdinalNumberLength()
        {
            // The voucher type code is passed exactly as written, including its trailing space.
            return (ServiceFactory.getService() as IVoucherTypeService).GetOrdinalNumberLength("GL0101 ");
        }

        /// <summary>
        /// 获取过滤方案条件
        /// </summary>
        /// <returns></returns>
        private void AccountOperation() {
			// VoucherName is matched case-sensitively against "Account", "Inventory", "Partner"
			// and "BOM"; any other voucher leaves the filter controls as bound.
			string voucherName = Request.QueryString["VoucherName"];
			if(voucherName == "Account"){
				//科目编码 加上只有末级条件
				UserInfo userInfo = TPContext.Current.User as UserInfo;
				// The account range is restricted only for a UserInfo with a non-blank UserID.
				// Both ends are then limited to the accounting year that IPeriodService gives for
				// the login date.
				if (userInfo != null && !string.IsNullOrWhiteSpace(userInfo.UserID)) {
			
					if (CommonSearchControl1.FilterControls["AccountDTO.Code"] != null) {
						RefComboBox begin = CommonSearchControl1.FilterControls["AccountDTO.Code"].SearcherControl1 as RefComboBox;
						if (begin != null) {
							// For a year Y, RefWhere becomes ": AccountDTO.accountingYear = Y" and
							// DropDownWhere becomes "AccountDTO.accountingYear = Y"; the end box's
							// strings also carry a trailing space.
							begin.RefWhere = string.Format(": AccountDTO.accountingYear = {0}", GetYear(userInfo.LoginDate));
							begin.DropDownWhere = string.Format("AccountDTO.accountingYear = {0}", GetYear(userInfo.LoginDate));
							// Column setup and filter setup are turned off on each account
							// reference box.
							begin.Attributes["refPopOnlyDisplayEndNode"] = "false";
							begin.AllowColumnSet = false;
							begin.AllowFilterSet = false;
						}
				
						RefComboBox end = CommonSearchControl1.FilterControls["AccountDTO.Code"].SearcherControl2 as RefComboBox;												
						if (end != null) {
							end.RefWhere = string.Format(": AccountDTO.accountingYear = {0} ", GetYear(userInfo.LoginDate));
							end.DropDownWhere = string.Format("AccountDTO.accountingYear = {0} ", GetYear(userInfo.LoginDate));
							end.Attributes["refPopOnlyDisplayEndNode"] = "false";
							end.AllowColumnSet = false;
							end.AllowFilterSet = false;
						}
					}
				}
			}
			else if(voucherName == "Inventory"){
				SetRefBox("InventoryDTO.Code");
				SetRefBox("InventoryDTO.Partner.ID");
			}
			else if (voucherName == "Partner") {                
                SetRefBox("PartnerDTO.Code");
            }
			else if (voucherName == "BOM") {
				SetRefBox("bomDTO.Inventory.Code");
				SetRefBox("bOMChildDTOs.Inventory.Code");
			}
		}
		
		/// <summary>
		/// Does nothing when the key has no filter control. Each end that is a RefComboBox loses
		/// column setup and filter setup; any other control type is skipped.
		/// </summary>
		private void SetRefBox(string key){
			if (CommonSearchControl1.FilterControls[key] != null) {
				
				RefComboBox begin = CommonSearchControl1.FilterControls[key].SearcherControl1 as RefComboBox;
				if (begin != null) {
					begin.AllowColumnSet = false;
					begin.AllowFilterSet = false;
				}
				
				RefComboBox end = CommonSearchControl1.FilterControls[key].SearcherControl2 as RefComboBox;
				if (end != null) {
					end.AllowColumnSet = false;
					end.AllowFilterSet = false;
				}
			}
		}

		/// <summary>
		/// The accounting year comes from the period service, not from date.Year.
		/// </summary>
		private int GetYear(DateTime date) {
			IPeriodService service = ServiceFactory.getService() as IPeriodService;
			return service.GetYear(date);
		}

        /// <summary>
        /// Before binding, begin and end values and texts are copied from a SearchPlanInfo stored
        /// in the session under the bare scheme name into plan items with the same field name. If
        /// the session holds duplicate field names, the first one wins.
        /// </summary>
        private void CommonSearchControl1_OnPrepareSetSearchPlan(object sender, EventArgs e)
        {
            if (TPContext.Current.Session[this.CommonSearchControl1.SearchName] != null)
            {
                SearchPlanInfo sessSearchPlanInfo = TPContext.Current.Session[this.CommonSearchControl1.SearchName] as SearchPlanInfo;

                Dictionary<string, SearchPlanItem> searchPlanDic = new Dictionary<string, SearchPlanItem>();

                foreach (SearchPlanItem item in sessSearchPlanInfo.SearchPlanItems)
                {
                    // The ContainsKey check skips duplicate field names, so Add cannot throw.
                    if (!searchPlanDic.ContainsKey(item.SearchItem.FieldName))
                    {
                        searchPlanDic.Add(item.SearchItem.FieldName, item);
                    }
                }

                foreach (SearchPlanItem item in this.CommonSearchControl1.SearchPlan.SearchPlanItems)
                {
                    if (searchPlanDic.ContainsKey(item.SearchItem.FieldName))
                    {
                        item.BeginValue = searchPlanDic[item.SearchItem.FieldName].BeginValue;
                        item.BeginText = searchPlanDic[item.SearchItem.FieldName].BeginText;
                        item.EndValue = searchPlanDic[item.SearchItem.FieldName].EndValue;
                        item.EndText = searchPlanDic[item.SearchItem.FieldName].EndText;
                    }
                }
            }
        }

        /// <summary>
        /// Ajax entry point that runs the protected overload inside ProcessPostData.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext ButtOK_Click()
        {
            return ProcessPostData(ctx =>
            {
                ButtOK_Click(ctx);
            });
        }

        protected PageLoadContext ButtOK_Click(PageLoadContext ctx)
        {
            try
            {
                UserInfo user = TPContext.Current.User as UserInfo;
                // A user who is not logged in raises SessionException. Like any other exception
                // here, it ends in Code "999" with its message.
                if (!user.IsLogin)
                {
                    throw new SessionException();
                }
                //把当前方案保存到数据库中
                this.CommonSearchControl1.SetAsCurrentPlan();
                //还需要把当前方案保存到session中
                TPContext.Current.Session[CommonSearchControl1.SearchName + "$" + CommonSearchControl1.SearchStyle.ToString()
                    + "$" + user.UserID.ToString()] = CommonSearchControl1.SearchPlan;
                string where = string.Empty;
                // txtType holds "10" only when Page_Load took the type "10" branch.
                if (txtType.Text == "10")
                {
                    //暂时只有track包方案进来会走这个判断
                    string voucher = txtVoucher.Text;
                    where = this.GetWhere(CommonSearchControl1.SearchName, voucher, CommonSearchControl1.SearchStyle);
                }
                else
                {
                    where = ss.GetCurrentSearchPlanSQLWhere(CommonSearchControl1.SearchName, CommonSearchControl1.SearchStyle);
                }
                where = where.Replace("\"", "\\\"");
                // Double quotes were escaped just before this line so the where clause fits inside
                // a JavaScript string; Name = "A" becomes Name = \"A\". The script sets
                // returnValue and hides the modal dialog.
                string script = "returnValue=\"" + where + "\";" + "frameElement.modalDialog.modal('hide'); ";
                ctx.Data=script;
                ctx.Code = "0";
            }
            catch (Exception ex)
            {
            // The error goes out in ctx, with Code "999", instead of being thrown, so ctx is
            // returned on both paths.
            ctx.Message = ex.Message;
                ctx.Code = "999";
            }
            return ctx;
        }
        /// <summary>
        /// Builds the where clause for a type "10" scheme. Field names in the scheme are rewritten
        /// into paths under the voucher's parent DTO, and the values come from the current
        /// enterprise plan.
        /// </summary>
        private string GetWhere(string searchName, string voucherName, Ufida.T.EAP.QueryExt.DTO.SearchStyle searchStyple)
        {
            string tableentityname = string.Empty;
            string tabletablename = string.Empty;
            string graphchildsystemname = string.Empty;
            string dtoparentname = string.Empty;

            VoucherInfo queryobj = (ServiceFactory.getService() as IVoucherService).getVoucherInfo(voucherName);
            dtoparentname = queryobj.DtoName;

            // Picks the visible "Table" entry with the lowest TabIndex below 9999. When none
            // qualifies, the table DTO name and child field name stay empty.
            int minindex = 9999;
            foreach (TableInfo table in queryobj.Tables)
            {
                if (table.TableType == "Table" && table.Visible && table.TabIndex < minindex)
                {
                    minindex = table.TabIndex;
                    tabletablename = table.DtoName;
                    graphchildsystemname = table.ChildFieldName;
                }
            }

            IDTODictService dictsvr = ServiceFactory.getService() as IDTODictService;
            Ufida.T.EAP.Domains.DTOInfo dtoinfo = dictsvr.getDtoByName(tabletablename);
            //获取这个明细DTO的所有属性
            Ufida.T.EAP.Domains.DTOPropertyInfo[] proertyinfos = dictsvr.getDtoProperties(dtoinfo);
            //获取明细DTO主表的属性名
            string propid = string.Empty;
            // The chain runs in three steps. First it finds the RECID property whose field name
            // matches the child field name, ignoring case. Next it finds the relation whose
            // IdFromProperty is that property. Finally it finds the OLAP_DIM property with the
            // relation's IdProperty, and that property's Name is the master prefix.
            foreach (Ufida.T.EAP.Domains.DTOPropertyInfo proertyinfo in proertyinfos)
            {
                if (proertyinfo.Type == Ufida.T.EAP.Domains.FieldType.RECID
                    && string.Compare(proertyinfo.FieldName, graphchildsystemname, true) == 0)
                {
                    propid = proertyinfo.Id;
                    break;
                }
            }
            //获取关系的ID，再根据关系ID用DTO关系获取报表关系对应的主表的属性名
            Ufida.T.EAP.Domains.DTORelation[] relations = dictsvr.getRelations(dtoinfo);
            string relationID = string.Empty;
            foreach (Ufida.T.EAP.Domains.DTORelation ralation in relations)
            {
                if (ralation.IdFromProperty == propid)
                {
                    relationID = ralation.IdProperty;
                    break;
                }
            }

            foreach (Ufida.T.EAP.Domains.DTOPropertyInfo proertyinfo in proertyinfos)
            {
                if (proertyinfo.Type == Ufida.T.EAP.Domains.FieldType.OLAP_DIM && proertyinfo.Id == relationID)
                {
                    tableentityname = proertyinfo.Name;//主表的属性名
                    break;
                }
            }

            IFindDataService finddata = ServiceFactory.getService() as IFindDataService;
            Ufida.T.EAP.Domains.DTO dto = new Ufida.T.EAP.Domains.DTO();
            dto.WeakTypeDtoName = dtoparentname;
            // detailprop is the name of the parent DTO property that holds the detail table.
            string detailprop = finddata.FindDetailPropName(dto, tabletablename);
            ISearchService svr = ServiceFactory.getService() as ISearchService;
            // The system default plan supplies the items. Values, real values and selection are
            // copied from the current plan only for field names that both plans share; any other
            // item keeps its default values and its name.
            SearchPlanInfo systemplaninfo = svr.GetSystemDefaultSearchPlan(searchName, searchStyple);
            SearchPlanInfo enterpriseplaninfo = svr.GetCurrentSearchPlan(searchName, searchStyple);
            //替换名称为新的，作为查询条件所需要的名称，查询方案的名称和关联的DTO的属性名相同
            foreach (SearchPlanItem searchplanitem in systemplaninfo.SearchPlanItems)
            {
                string strfieldname = searchplanitem.SearchItem.FieldName;
                if (enterpriseplaninfo.SearchPlanItems[strfieldname] != null)
                {
                    searchplanitem.BeginValue = enterpriseplaninfo.SearchPlanItems[strfieldname].BeginValue;
                    searchplanitem.BeginText = enterpriseplaninfo.SearchPlanItems[strfieldname].BeginText;
                    searchplanitem.EndValue = enterpriseplaninfo.SearchPlanItems[strfieldname].EndValue;
                    searchplanitem.EndText = enterpriseplaninfo.SearchPlanItems[strfieldname].EndText;
                    searchplanitem.RealValue = enterpriseplaninfo.SearchPlanItems[strfieldname].RealValue;
                    searchplanitem.Selected = enterpriseplaninfo.SearchPlanItems[strfieldname].Selected;

                    //替换主表部分
                    if (strfieldname.StartsWith(tableentityname + ".", StringComparison.CurrentCultureIgnoreCase))
                    {
                        searchplanitem.SearchItem.FieldName = dtoparentname + "."
                            + System.Text.RegularExpressions.Regex.Replace(strfieldname, "^" + tableentityname + "\\.", ""
                            , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    //替换明细部分
                    else if (strfieldname.StartsWith(tabletablename, StringComparison.CurrentCultureIgnoreCase))
                    {
                        searchplanitem.SearchItem.FieldName = dtoparentname + "." + detailprop + "." +
                            System.Text.RegularExpressions.Regex.Replace(strfieldname, "^" + tabletablename + "\\.", ""
                            , System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        searchplanitem.SearchItem.FieldName = dtoparentname + "." + detailprop + "." + strfieldname ;
                    }
                }
            }
            // The where clause comes from the rewritten system plan, not from the current plan.
            return svr.GetSearchPlanSQLWhere(systemplaninfo);
        }
      
	}
}
