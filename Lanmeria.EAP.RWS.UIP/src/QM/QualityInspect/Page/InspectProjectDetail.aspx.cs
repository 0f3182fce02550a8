/*
 * Hosts a voucher editor for quality-inspection project details, with localized OK and Cancel
 * buttons. On the first request, Page_Load loads the voucher layout "QualityInspectProjectDetail"
 * and wires the client handler names. It then appends N enum combo-box columns to the first grid,
 * where N comes from the query value InspectDetailCount and defaults to 10; AddTableColumn and
 * AddColumnGroup build each column and its leaf group. The remaining public members are AjaxPro
 * methods, registered in Page_Load, that client script calls to look up inspection projects, their
 * details, inspection details, plans and enum item names. These lookups go through service
 * interfaces taken from ServiceFactory when the page object is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Voucher.WebComponent;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.Security.Extensions;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Voucher.WebComponent.Model;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.QM.DTO;
using Ufida.T.QM.Interface;
using System.Collections;


namespace Lanmeria.EAP.RWS.UIP.QM.QualityInspect.Page
{
    /// <summary>
    /// AjaxPro exposes the AjaxMethod members of this class to client script under the namespace
    /// "InspectProjectDetailsAjax".
    /// </summary>
    [AjaxPro.AjaxNamespace("InspectProjectDetailsAjax")]
    public class InspectProjectDetail : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        private Ufida.T.EAP.WebController.VoucherHelper vh;

        /// <summary>
        /// 当前登录用户
        /// </summary>
        private UserInfo user;
        /// <summary>
        /// Button text and tooltips are set from the "Common" global resources before each button
        /// is added to the page.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(WebVoucher1);

            btnSaveData.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            this.btnSaveData.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSaveData);

            btCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel");
            this.btCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(btCancel);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        readonly WebVoucher WebVoucher1 = new WebVoucher { ID = "WebVoucher1", EnableGridViewState = true, AutoDataCheck = false, SkipHeight = 100, NoHeightStyle = true };
        readonly Button btnSaveData = new Button { ID = "btnSaveData", CssClass = "btn_normal big", AccessKey = "o", OnClientClick = "btOK();" };
        readonly Button btCancel = new Button { ID = "btCancel", CssClass = "btn_normal big", AccessKey = "c", OnClientClick = "ClosePage();return false;" };

        /// <summary>
        /// 检验方案的服务调用接口
        /// </summary>
        private IInspectProjectService inspectProjectService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IInspectProjectService;
        /// <summary>
        /// 检验计划的服务调用接口
        /// </summary>
        private IInspectPlanService inspectPlanService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IInspectPlanService;
        /// <summary>
        /// 质检单共通的服务调用接口
        /// </summary>
        private IQualityInspectCommon qualityInspectCommonService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IQualityInspectCommon;
        /// <summary>
        /// 获取枚举的服务调用接口
        /// </summary>
        private IEnumService enumService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IEnumService;

        /// <summary>
        /// 页面加载时触发正常逻辑
        /// </summary>
        /// <param name="sender">页面</param>
        /// <param name="e">未定义</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This registration sits outside the IsPostBack check, so the Ajax methods are
            // registered on every request, including postbacks.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(InspectProjectDetail));
            this.RegCtlCss(this);
            // The voucher layout and the extra grid columns are built only on the initial request;
            // postbacks skip this whole block.
            if (!IsPostBack)
            {
                #region WebVoucher
                try
                {
                    DTO BusinessType = new DTO();
                    Ufida.T.EAP.Aop.ServiceFactory.getService();
                    vh = new VoucherHelper(WebVoucher1, BusinessType.GetType());
                    vh.LoadVoucher("QualityInspectProjectDetail");
                    // For example, ?InspectDetailCount=3 yields columns detail_1 to detail_3. A
                    // count of zero or less adds no columns, but LoadTableInfo still runs. A
                    // non-numeric value makes Convert.ToInt32 throw, which the catch below
                    // handles, and the rest of the setup is skipped.
                    int detailCount = 10;
                    if (Request.QueryString["InspectDetailCount"] != null && !Request.QueryString["InspectDetailCount"].Equals("") && !string.IsNullOrEmpty(Request.QueryString["InspectDetailCount"]))
                    {
                        detailCount = Convert.ToInt32(Request.QueryString["InspectDetailCount"]);
                    }
                    // The client handlers are passed as plain function-name strings, so nothing
                    // here checks that the named script functions exist.
                    WebVoucher1.AfterLoadVoucherClientEvent = "AfterLoadGrid";
                    WebVoucher1.Grids[0].OnEnterRow = "OnEnterRow";
                    WebVoucher1.Grids[0].TotalRowVisible = false; //汇总行
                    WebVoucher1.Grids[0].AllowDelete = false;  //不允许删除行
                    WebVoucher1.OnValueChange = "OnBodyValueChange";
                    WebVoucher1.getLabelControl("Code").ReadOnly = true;//编码
                    WebVoucher1.getLabelControl("Name").ReadOnly = true;//名称可不可编辑
                    WebVoucher1.getLabelControl("MainUnit").ReadOnly = true;
                    // The first grid's TableInfo is extended in place and only applied once
                    // LoadTableInfo runs after the loop.
                    TongGrid grid = WebVoucher1.Grids[0];
                    TableInfo infoDetail = grid.TableInfo;
                    Ufida.T.EAP.SystemObject.TableColumnInfo detailCol = new Ufida.T.EAP.SystemObject.TableColumnInfo();
                    TableColumnGroupInfo detailGroup = new TableColumnGroupInfo();
                    // For i = 0, count is 1. The column is named "detail_1" and its title ends in
                    // "1"; its group is "col_detail_1", titled just "1".
                    for (int i = 0; i < detailCount; i++)
                    {
                        int count = i + 1;
                        // A precision of -1 skips the Decimal setup in AddTableColumn. The column
                        // is editable, sizeable and excluded from totals, and its FieldType is
                        // then set to "Enum" using the InspectResult enum.
                        detailCol = AddTableColumn("detail_" + count.ToString(), count.ToString(), -1, false, true, false);
                        detailCol.ColumnType = "TextComboBox";
                        detailCol.EnumName = "InspectResult";
                        detailCol.FieldType = "Enum";
                        detailCol.DefaultValue = "";
                        detailGroup = AddColumnGroup("detail_" + count.ToString(), count.ToString(), detailCol);
                        // Each column is registered twice: wrapped in its own leaf group and as a
                        // plain column.
                        infoDetail.ColumnGroups.Add(detailGroup);
                        infoDetail.Columns.Add(detailCol);
                    }
                    grid.LoadTableInfo(infoDetail);
                }
                catch (Exception ex)
                {
                    // Any failure in the setup above, including a bad count in the query string,
                    // is passed to the exception handler for this page instead of propagating.
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                #endregion
            }
        }

        /// <summary>
        /// 描述：拆分子表列
        /// </summary>
        /// <param name="index"></param> 
        /// <param name="name"></param> 
        /// <returns></returns> 
        private Ufida.T.EAP.SystemObject.TableColumnInfo AddTableColumn(string index,string name,  int quantityPrecision, bool readOnly = true, bool sizeAble = true, bool allowTotal = true)
        {
            // The same index string becomes the column's Name, FieldName and ID. FieldType and
            // Precision are set only when the precision is not -1; otherwise FieldType is left at
            // the object's default.
            Ufida.T.EAP.SystemObject.TableColumnInfo columnInfo = new Ufida.T.EAP.SystemObject.TableColumnInfo();
            columnInfo.Name = index;
            columnInfo.FieldName = index;
            columnInfo.ID = index;
            columnInfo.MaxLength = 200;
            columnInfo.Title = "检验明细"+name;
            if (quantityPrecision != -1)
            {
                columnInfo.FieldType = "Decimal";
                columnInfo.Precision = quantityPrecision;
            }
            columnInfo.ReadOnly = readOnly;
            columnInfo.Sizeable = sizeAble;
            columnInfo.AllowTotal = allowTotal;
            return columnInfo;
        }

        /// <summary>
        /// 描述：添加列组。
        /// </summary>
        /// <param name="index"></param> 
        /// <param name="name"></param> 
        /// <param name="column"></param> 
        /// <returns></returns> 
        private Ufida.T.EAP.SystemObject.TableColumnGroupInfo AddColumnGroup(string index, string name, Ufida.T.EAP.SystemObject.TableColumnInfo column)
        {
            // Group Name and ID prefix the index with "col_", while the group title is the bare
            // name. IsLeafColumn marks the group as wrapping exactly the given column.
            var group = new Ufida.T.EAP.SystemObject.TableColumnGroupInfo { Name = "col_" + index, ID = "col_" + index, Title = name, IsLeafColumn = true, Column = column };
            return group;
        }

        /// <summary>
        /// 将逗号分隔的编码转换为带引号的列表
        /// </summary>
        /// <param name="values">逗号分隔的编码</param>
        /// <returns>string类型：带引号的列表</returns>
        private static string ToQuotedList(string values)
        {
            // Each comma-separated part is trimmed, one surrounding pair of single quotes is
            // stripped, inner quotes are doubled, and the result is re-wrapped in quotes. For
            // example, "A01, 'B02',C'3" becomes 'A01','B02','C''3'. An empty part becomes ''. A
            // null input would throw on Split, but the only caller rejects null and empty first.
            List<string> items = new List<string>();
            foreach (string raw in values.Split(','))
            {
                string item = raw.Trim();
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2);
                }
                items.Add("'" + item.Replace("'", "''") + "'");
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// 根据主键获取对应的检验方案
        /// </summary>
        /// <param name="idInspectProject">检验方案主键</param>
        /// <returns>Ufida.T.AA.DTO.InspectProjectDTO类型：检验方案对象</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public InspectProjectDTO GetInspectProjectDTOByID(String idInspectProject) 
        {
            // Null or empty input returns null without calling the service.
            if (string.IsNullOrEmpty(idInspectProject))
            {
                return null;
            }

            return inspectProjectService.FindById(idInspectProject);
        }

        /// <summary>
        /// 根据编码获取对应的检验方案
        /// </summary>
        /// <param name="inspectProjectCode">检验方案编码</param>
        /// <returns>Ufida.T.AA.DTO.InspectProjectDTO类型：检验方案对象</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public InspectProjectDTO GetInspectProjectDTOByCode(String inspectProjectCode)
        {
            if (string.IsNullOrEmpty(inspectProjectCode))
            {
                return null;
            }

            // Single quotes in the code are doubled before it is placed in the filter expression,
            // so O'K becomes code in ('O''K').
            String exp = " code in ('" + inspectProjectCode.Replace("'", "''") + "')";
            IList list = inspectProjectService.FindListWithLevel("", exp, 2);
            // Exactly one match is required; zero or several matches return null. The single match
            // is then fetched again through FindById by its ID, the same lookup that
            // GetInspectProjectDTOByID uses.
            if (list != null && list.Count == 1)
            {
                InspectProjectDTO dto = list[0] as InspectProjectDTO;
                return inspectProjectService.FindById(dto.ID);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据编码获取对应的检验方案集合
        /// </summary>
        /// <param name="inspectProjectCode">检验方案编码</param>
        /// <returns>IList<Ufida.T.AA.DTO.InspectProjectDTO>类型：检验方案对象</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public IList<InspectProjectDTO> GetInspectProjectDTOsByCode(String inspectProjectCode)
        {
            // Null or empty input returns null, whereas a valid input with no matches returns an
            // empty list.
            if (string.IsNullOrEmpty(inspectProjectCode))
            {
                return null;
            }
            IList<InspectProjectDTO> inspectProjects = new List<InspectProjectDTO>();
            // Several codes can be requested at once; ToQuotedList turns them into a quoted IN
            // list.
            String exp = " code in (" + ToQuotedList(inspectProjectCode) + ")";
            IList list = inspectProjectService.FindListWithLevel("", exp, 2);
            if (list != null && list.Count > 0)
            {
                // The foreach casts each element to InspectProjectDTO, so an element of another
                // type would throw InvalidCastException.
                foreach(InspectProjectDTO dto in list)
                {
                    inspectProjects.Add(dto);
                }
            }
            return inspectProjects;
        }

        /// <summary>
        /// 根据主键获取对应的检验明细
        /// </summary>
        /// <param name="idQInspectProjects">检验明细主键</param>
        /// <returns>IList<Ufida.T.QM.DTO.QualityInspectProjectDetailDTO>类型：检验明细对象</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public IList<QualityInspectProjectDetailDTO> GetInspectProjectDetails(String idQInspectProjects)
        {
            // As in the other list lookups, null or empty input returns null, while a rejected or
            // unmatched input returns an empty list.
            if (string.IsNullOrEmpty(idQInspectProjects))
            {
                return null;
            }
            IList<QualityInspectProjectDetailDTO> queryInspectProjects = new List<QualityInspectProjectDetailDTO>();
            // Each part must parse as an int once whitespace and single quotes are trimmed, so
            // "12,'13'" passes. At the first part that fails, such as "x" in "12,x", the empty
            // list is returned and the service is not called. The string is inserted into the
            // expression as given, quotes included.
            foreach (string idText in idQInspectProjects.Split(','))
            {
                int idValue;
                if (!int.TryParse(idText.Trim().Trim('\''), out idValue))
                {
                    return queryInspectProjects;
                }
            }
            String exp = " idQualityInspectProjectDTO in (" + idQInspectProjects + ")";
            IList list = qualityInspectCommonService.FindInspectProjectDetails("", exp);
            if (list != null && list.Count > 0)
            {
                foreach(QualityInspectProjectDetailDTO detail in list)
                {
                    queryInspectProjects.Add(detail);
                }
            }
            return queryInspectProjects;
        }

        /// <summary>
        /// 根据主键获取质检单明细
        /// </summary>
        /// <param name="idQualityInspectDetails">质检单明细主键</param>
        /// <returns>Ufida.T.QM.DTO.QualityInspectDetailDTO类型：质检单明细对象</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public QualityInspectDetailDTO GetQualityInspectProjectsByID(String idQualityInspectDetails)
        {
            // There is no empty check here; the id goes straight to FindDetailByID.
            String id = idQualityInspectDetails;
            return qualityInspectCommonService.FindDetailByID(id);
        }

        /// <summary>
        /// 根据主键获取质检单明细检验计数
        /// </summary>
        /// <param name="idQualityInspectDetails">质检单明细主键</param>
        /// <returns>int?类型：检验计数</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public int? GetQualityInspectCountByID(String idQualityInspectDetails)
        {
            String id = idQualityInspectDetails;
            // Returns only InspectDetailCount from the detail that FindDetailByID returns.
            return qualityInspectCommonService.FindDetailByID(id).InspectDetailCount;
        }

        /// <summary>
        /// 根据主键获取检验计划
        /// </summary>
        /// <param name="idInspectPlan">检验计划主键</param>
        /// <returns>Ufida.T.AA.DTO.InspectPlanDTO类型：检验计划对象</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public InspectPlanDTO GetInspectPlanByID(int idInspectPlan)
        {
            // The plan is looked up by its integer key with no pre-check.
            return inspectPlanService.FindById(idInspectPlan);
        }

        /// <summary>
        /// 获取“检验结果”枚举类型下所有枚举项的值
        /// </summary>
        /// <returns>IList类型：记录返回值的列表</returns>
        /// <commit>2019/02/27</commit>
        [AjaxPro.AjaxMethod]
        public IList GetAllInspectResultEnumItemValueList()
        {
            // Each EnumItem's Name is collected in the order the service returns the items. A null
            // or empty result yields an empty list rather than null.
            IList EnumItemValues = new List<string>();
            EnumItem[] enums = enumService.GetEnumItems("56095", 0);
            if (enums != null && enums.Length > 0)
            {
                foreach (EnumItem item in enums)
                {
                    EnumItemValues.Add(item.Name);
                }
            }

            return EnumItemValues;
        }
    }
}
