/*
 * Serves a pop-up grid page in which rows of one reference data source, chosen by the
 * refDataSource query value, are picked and collected. Page_InitComplete reads and URL-decodes the
 * query values, sets the window title and builds the grid helper over divGrid, pushing any filter
 * condition into the reference columns. Page_Load relies on that helper already existing: it
 * registers the Ajax type and turns off caching, and on the first request it adds a hidden ID
 * column, reads the limits and flags, and loads the preselected rows. Page_PreLoad adds the static
 * controls, and Page_LoadComplete sends placeholder texts to the client. Client script calls
 * GetRefInfo through AjaxPro to fetch one record by its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;

using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.SystemObject.TongGrid.Extension;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.OSS.OSSPubBucketHelper;
using Ufida.T.EAP.OSS.Interface.Contract;
using Ufida.T.EAP.OSS.Interface;
using System.Data;
using Ufida.T.TUFO;
using Ufida.T.EAP.WF.DTO;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege.RefPage {
    /// 初始化参照数据的页面
    [AjaxPro.AjaxNamespace("GridRefPage")]
    public partial class GridRefPage : PageAspx {
        /// <summary>
        /// Created in Page_InitComplete and used by Page_Load, so the init step must run first or
        /// every grid call in Page_Load fails.
        /// </summary>
        private GridHelper gh;
        /// <summary>
        /// Holds the URL-decoded refDataSource query value; every title, filter and message choice
        /// in the page branches on it.
        /// </summary>
        private string refDataSourceKey;
        /// <summary>
        /// Set only on the first request; on postbacks it keeps its default of 0.
        /// </summary>
        private int refMaxCount;
        /// <summary>
        /// Filled by int.TryParse on the first request only, so a missing or non-numeric userId
        /// leaves it 0.
        /// </summary>
        private int userId;
        #region webcontrol

        /// <summary>
        /// Static client ID keeps the element id exactly "IsReturnXmlFormat", so client script can
        /// find it without a naming-container prefix.
        /// </summary>
        private readonly HtmlInputHidden IsReturnXmlFormat = new HtmlInputHidden() { ID = "IsReturnXmlFormat", ClientIDMode = ClientIDMode.Static };
        private readonly HtmlGenericControl divGrid = new HtmlGenericControl("div") { ID = "divGrid" };
        private readonly Literal Literal1 = new Literal() { ID = "Literal1" };
        private readonly Literal Literal2 = new Literal() { ID = "Literal2" };
        /// <summary>
        /// Both buttons run their client handler and return false, so clicking them never posts the
        /// page back.
        /// </summary>
        private readonly Button btnSelect = new Button() { ID = "btnSelect", AccessKey = "o", OnClientClick = "TreeSelectClick(); return false;" };
        private readonly Button btnCancel = new Button() { ID = "btnCancel", AccessKey = "c", OnClientClick = "TreeCancelClick(); return false;" };

        #endregion webcontrol

        #region 属性

        public string RefDataSourceKey
        {
            get { return refDataSourceKey; }
            set { refDataSourceKey = value; }
        }

        public int RefMaxCount
        {
            get { return refMaxCount; }
            set { refMaxCount = value; }
        }

        public int UserId
        {
            get
            {
                return userId;
            }

            set
            {
                userId = value;
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Adds the fixed controls and gives them their resource texts before loading; Literal1
        /// gets a resource tip here that Page_Load replaces on the first request.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(IsReturnXmlFormat);
            // The 450px container is taller than the 430-unit grid height set in
            // Page_InitComplete, leaving room inside the hidden-overflow box.
            divGrid.AddStyle("overflow:hidden;height:450px");
            this.AddControls(divGrid);
            Literal1.Text = this.GetGlobalResourceObject("Privilege", "OutOfNumTip");
            this.AddControls(Literal1);
            Literal2.Text = this.GetGlobalResourceObject("Privilege", "MsgTip");
            this.AddControls(Literal2);


            btnSelect.Attributes["class"] = "btn_normal";
            btnSelect.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            btnSelect.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSelect);

            btnCancel.Attributes["class"] = "btn_normal";
            btnCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel");
            btnCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");

            this.AddControls(btnCancel);
        }

        /// <summary>
        /// Queues text replacements keyed by placeholder ids, so the client markup receives the
        /// source key, the row limit, the localized messages and the current URL; the results are
        /// added before the base call runs.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "RefDataSourceKey",
                Text = RefDataSourceKey
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "RefMaxCount",
                Text = RefMaxCount
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Privilege.RowNumOutOfIndex",
                Text = this.GetGlobalResourceObject("Privilege", "RowNumOutOfIndex")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Privilege.IsExist",
                Text = this.GetGlobalResourceObject("Privilege", "IsExist")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Privilege.CannotNullSelectd",
                Text = this.GetGlobalResourceObject("Privilege", "CannotNullSelectd")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Request.Url.ToString()",
                Text = Request.Url.ToString()
            });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Every query value is read first from Request.QueryString and, when that is empty,
        /// through PowerRequest.QueryString, then URL-decoded. The refDataSource value must be
        /// present: if it is null, the Equals calls below throw.
        /// </summary>
        protected void Page_InitComplete(object sender, EventArgs e)
        {
            this.refDataSourceKey = Request.QueryString["refDataSource"];
            if (string.IsNullOrEmpty(this.refDataSourceKey))
            {
                this.refDataSourceKey = PowerRequest.QueryString(this.Page, "refDataSource");
            }
            this.refDataSourceKey = Server.UrlDecode(this.refDataSourceKey);


            var refText = Request.QueryString["refText"];
            if (string.IsNullOrEmpty(refText))
            {
                refText = PowerRequest.QueryString(this.Page, "refText");
            }
            refText = Server.UrlDecode(refText);

            var refWhere = Request.QueryString["refWhere"];
            if (string.IsNullOrEmpty(refWhere))
            {
                refWhere = PowerRequest.QueryString(this.Page, "refWhere");
            }
            refWhere = Server.UrlDecode(refWhere);

            var title = string.Empty;
            // Keys match without regard to case under the current culture; a key not listed leaves
            // the title empty, and the header title is then left unchanged.
            if (refDataSourceKey.Equals("RefPartnerTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = ResourceHelper.GetResourceValue("Privilege", "Partner");
            }
            else if (refDataSourceKey.Equals("RefInventoryTable",StringComparison.CurrentCultureIgnoreCase))
            {
                title = ResourceHelper.GetResourceValue("Privilege", "Stock");
            }
            else if (refDataSourceKey.Equals("RefStoreTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = ResourceHelper.GetResourceValue("Privilege", "Store");
            }
            else if (refDataSourceKey.Equals("RefWarehouseArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "仓库";
            }
            else if (refDataSourceKey.Equals("RefDepartmentArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "部门";
            }
            else if (refDataSourceKey.Equals("RefWageArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "薪资类别";
            }
            else if (refDataSourceKey.Equals("RefBankAccountArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "账号";
            }
            else if (refDataSourceKey.Equals("RefUserArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "制单人";
            }
            else if (refDataSourceKey.Equals("RefProjectArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "项目";
            }
            else if (refDataSourceKey.Equals("RefMemberTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "会员";
            }
            else if (refDataSourceKey.Equals("RefWageClassTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "薪资类别";
            }
            else if (refDataSourceKey.Equals("RefCPMCopartnerArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "合伙人";
            }
            else if (refDataSourceKey.Equals("RefSubmitTaskArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                title = "报送任务";
            }
            // The title is URL-decoded as well; a plain text without percent escapes passes
            // through unchanged.
            title = Server.UrlDecode(title);
            if (!string.IsNullOrEmpty(title))
            {
                this.Page.Header.Title = title;
            }
            // Builds the grid inside divGrid from the data source key. The code below assumes that
            // at least two columns exist and touches a third only when there is one.
            this.gh = new GridHelper(this.divGrid, refDataSourceKey);
            // Keeps one blank row in the grid so a new value can be entered at once.
            gh.TableInfo.EmptyRowCount = 1;
            ((DTO)gh.TableInfo).SetFieldValue("height", new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(430));
            ((DTO)gh.TableInfo.Columns[0]).SetFieldValue("OnRefChanged", "OnRefChanged");
            ((DTO)gh.TableInfo.Columns[0]).SetFieldValue("OnRefClicked", "OnRefClickedHandler");
            ((DTO)gh.TableInfo.Columns[1]).SetFieldValue("OnRefClicked", "OnRefClickedHandler");
            ((DTO)gh.TableInfo.Columns[0]).SetFieldValue("RefMultiMode", true);//是否允许一次选择多个值
            ((DTO)gh.TableInfo.Columns[1]).SetFieldValue("RefMultiMode", true);//是否允许一次选择多个值
            // For these six sources the raw refWhere, not decoded, becomes the RefWhere of the
            // first two columns and of the third when present; other sources ignore it here.
            if (!string.IsNullOrWhiteSpace(refWhere))
            {
                if (refDataSourceKey.Equals("RefDepartmentArchTable", StringComparison.CurrentCultureIgnoreCase)
                    || refDataSourceKey.Equals("RefBankAccountArchTable", StringComparison.CurrentCultureIgnoreCase)
                    || refDataSourceKey.Equals("RefWarehouseArchTable", StringComparison.CurrentCultureIgnoreCase)
                    || refDataSourceKey.Equals("RefProjectArchTable", StringComparison.CurrentCultureIgnoreCase)
                    || refDataSourceKey.Equals("RefPartnerTable", StringComparison.CurrentCultureIgnoreCase)
                    || refDataSourceKey.Equals("RefInventoryTable", StringComparison.CurrentCultureIgnoreCase))
                {
                    ((DTO)gh.TableInfo.Columns[0]).SetFieldValue("RefWhere", refWhere);
                    ((DTO)gh.TableInfo.Columns[1]).SetFieldValue("RefWhere", refWhere);
                    if (gh.TableInfo.Columns.Count > 2)
                    {
                        ((DTO)gh.TableInfo.Columns[2]).SetFieldValue("RefWhere", refWhere);
                    }
                }
            }
            //切换权限弹出框时，去掉制单人中系统用户
            if (refDataSourceKey.Equals("RefUserArchTable", StringComparison.CurrentCultureIgnoreCase))
            {
                // For the user source the filter is decoded first. Only a non-blank condition that
                // passes IsEnclosedCondition is appended, inside parentheses and prefixed with
                // "UserDTO.". Example: "Name='a'" gives "(UserDTO.isSystem=0 and
                // UserDTO.ActorType=0 and (UserDTO.Name='a') ) or
                // UserDTO.Code='lanmeriasimulateuser'", while "a=1) or (1=1" is dropped.
                var singleWhere = Decode(refWhere);
                var refCondition = string.Format("(UserDTO.isSystem=0 and UserDTO.ActorType=0 {0} ) or UserDTO.Code='lanmeriasimulateuser'", string.IsNullOrWhiteSpace(singleWhere) || !IsEnclosedCondition(singleWhere) ? "" : "and (UserDTO." + singleWhere + ")");
                ((DTO)gh.TableInfo.Columns[0]).SetFieldValue("RefWhere", refCondition);
                // The same condition is set as DropDownWhere too, so typed-in drop-down lookups
                // use the filter of the pop-up reference.
                gh.TableInfo.Columns[0].DropDownWhere = refCondition;
                ((DTO)gh.TableInfo.Columns[1]).SetFieldValue("RefWhere", refCondition);
                gh.TableInfo.Columns[1].DropDownWhere = refCondition;
                if (gh.TableInfo.Columns.Count > 2)
                {
                    ((DTO)gh.TableInfo.Columns[2]).SetFieldValue("RefWhere", refCondition);
                    gh.TableInfo.Columns[2].DropDownWhere = refCondition;
                }
            }
        }

        internal static bool IsEnclosedCondition(string condition)
        {
            int depth = 0;
            bool inQuote = false;
            for (int i = 0; i < condition.Length; i++)
            {
                char ch = condition[i];
                if (ch == '\'') inQuote = !inQuote;
                else if (!inQuote && (ch == ';' || string.CompareOrdinal(condition, i, "--", 0, 2) == 0 || string.CompareOrdinal(condition, i, "/*", 0, 2) == 0)) return false;
                else if (!inQuote && ch == '(') depth++;
                else if (!inQuote && ch == ')' && --depth < 0) return false;
            }
            return depth == 0 && !inQuote;
        }

        /// <summary>
        /// Unescapes the text, reads it as Base64 and turns the bytes into a string with the given
        /// encoding, UTF-8 by default. Null or empty input is returned as is.
        /// </summary>
        private string Decode(string para, Encoding encoding = null)
        {
            try
            {
                if (string.IsNullOrEmpty(para))
                {
                    return para;
                }

                para = Microsoft.JScript.GlobalObject.unescape(para);
                if (encoding == null)
                {
                    encoding = System.Text.Encoding.UTF8;
                }
                byte[] buff = Convert.FromBase64String(para);
                var result = encoding.GetString(buff);
                var str = result;
                // A second URL-decode runs only when the result still holds %2B, %3D or %20 and
                // contains no " like ". For example, "Code%3D'01'" becomes "Code='01'", while
                // "Name like '%20%'" is kept so its pattern is not changed.
                if (result.Contains("%2B") || result.Contains("%3D") || result.Contains("%20"))
                {
                    if (!result.Contains(" like "))
                    {
                        str = System.Web.HttpUtility.UrlDecode(result, System.Text.Encoding.UTF8);
                    }
                }

                return str;
            }
            catch (Exception)
            {
                // Any failure, such as input that is not Base64, returns the text after the
                // unescape step, not the original argument.
                return para;
            }
        }
        /// <summary>
        /// Expires the response one second in the past and sets no-cache headers both directly and
        /// through the cache policy, so the browser asks for the page again each time.
        /// </summary>
        private void ClearCache()
        {
            System.Web.HttpContext.Current.Response.Buffer = true;
            System.Web.HttpContext.Current.Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            System.Web.HttpContext.Current.Response.Expires = 0;
            System.Web.HttpContext.Current.Response.CacheControl = "no-cache";
            System.Web.HttpContext.Current.Response.AddHeader("Pragma", "No-Cache");

            System.Web.HttpContext.Current.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            System.Web.HttpContext.Current.Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(-1));
        }

        /// <summary>
        /// The first-request block below adds the hidden ID column before LoadTableInfo, so that
        /// column is part of the loaded table layout.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((BasePage)(new BasePage())).RegCtlCss(this.Page);
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(GridRefPage));
            this.ClearCache();
            if (!this.Page.IsPostBack)
            {
                TableColumnInfo tableColumnInfo_IDField = new TableColumnInfo();
                tableColumnInfo_IDField.Title = "ID";
                ((DTO)tableColumnInfo_IDField).Name = "ID";
                tableColumnInfo_IDField.FieldName = "id";
                tableColumnInfo_IDField.FieldType = "String";
                tableColumnInfo_IDField.ShowSysField = true;
                tableColumnInfo_IDField.ReadOnly = true;
                tableColumnInfo_IDField.Visible = false;
                tableColumnInfo_IDField.AllowNull = false;
                this.gh.TableInfo.Columns.Add(tableColumnInfo_IDField);
                // A missing or non-numeric userId leaves userId at 0.
                int.TryParse(Request.QueryString["userId"], out userId);
                // Defaults to 10000, and a parsed value replaces it only when positive. For
                // example, "200" gives 200, while "0" or "-5" keep 10000. Text that is not a
                // number makes int.Parse throw.
                refMaxCount = 10000;
                var c = Request.QueryString["refMaxCount"];
                if (string.IsNullOrEmpty(c))
                {
                    c = PowerRequest.QueryString(this.Page, "refMaxCount");
                }
                if (!string.IsNullOrEmpty(c))
                {
                    var number = int.Parse(Server.UrlDecode(c));
                    if (number > 0)
                    {
                        refMaxCount = number;
                    }
                }
                var refPopXml = Request.QueryString["refPopXml"];
                if (string.IsNullOrEmpty(refPopXml))
                {
                    refPopXml = PowerRequest.QueryString(this.Page, "refPopXml");
                }
                // An empty value gives false; any other text goes to bool.Parse, which throws
                // unless it reads true or false.
                var ret = false;
                if (refPopXml + "" != "")
                {
                    ret = bool.Parse(refPopXml);
                }
                // The value is quoted for script, so it becomes "'True'" or "'False'" because
                // bool.ToString capitalizes.
                IsReturnXmlFormat.Value = "'" + ret + "'";
                // Registers the client array entry as the data source key plus "_div", which
                // identifies the grid container on the page.
                this.Page.ClientScript.RegisterArrayDeclaration("GridTableSelectControl", this.refDataSourceKey + "_div");

                //添加新行时检查，防止数据超过容量
                this.gh.TableInfo.OnRowAdding = "CheckRowNum";
                // Preselected rows are read before LoadTableInfo, then bound with SetDtoList once
                // the table layout is loaded.
                IList<DTO> dataSource = GetDataSourceDTO();
                this.gh.LoadTableInfo();
                this.gh.SetDtoList(dataSource);
                // Inventory and partner sources show the 5000-row tip and all others the 150-row
                // tip; the user source adds a note about the default system-user permission.
                var str = "在线提示：数据不能超过150条";
                if (refDataSourceKey.Equals("RefInventoryTable", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = "在线提示：数据不能超过5000条";
                }
                if (refDataSourceKey.Equals("RefPartnerTable", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = "在线提示：数据不能超过5000条";
                }
                if (refDataSourceKey.Equals("RefUserArchTable", StringComparison.CurrentCultureIgnoreCase))
                {
                    str += "，所有操作员默认都有“系统用户(lanmeriasimulateuser)”制单人权限，如需控制，可在此授权处取消。";
                }
                Literal1.Text = str;
            }
        }

        /// <summary>
        /// Reads the comma-separated preselected values from refHid with trailing commas removed,
        /// so "3,7," becomes "3,7". When refHid is blank and a sessionFlag is given, it reads the
        /// values from session key "rowauth_" plus that flag and removes the key, so only the first
        /// load after it was stored sees them.
        /// </summary>
        private IList<DTO> GetDataSourceDTO()
        {
            var refValues = PowerRequest.QueryString(this.Page, "refHid").TrimEnd(',');
            if (string.IsNullOrWhiteSpace(refValues))
            {
                var truePopHid = PowerRequest.QueryString(this.Page, "sessionFlag");
                if (!string.IsNullOrWhiteSpace(truePopHid))
                {
                    var hidKey = "rowauth_" + truePopHid;
                    refValues = Convert.ToString(TPContext.Current.Session[hidKey]);
                    TPContext.Current.Session.Remove(hidKey);
                }
            }
            return GetDataSourceDTO(this.refDataSourceKey, refValues);
        }
        #endregion

        /// <summary>
        /// 获取参照数据。
        /// </summary>
        /// <param name="id">
        /// 主键。
        /// </param>
        /// <param name="dataSourceKey">
        /// 参照名称。
        /// </param>
        /// <returns>
        /// 参照值。
        /// </returns>
        [AjaxPro.AjaxMethod]
        public DTO GetRefInfo(string id, string dataSourceKey)
        {
            // Unlike the page code, these comparisons are exact and case-sensitive. Each branch
            // casts the object from ServiceFactory.getService() to one service interface with as.
            // Any key not listed, including a different casing, falls through to the partner
            // service.
            if (dataSourceKey == "RefInventoryTable")
            {
                return (ServiceFactory.getService() as Ufida.T.AA.Interface.IInventoryService).FindById(id);
            }
            else if (dataSourceKey == "RefStoreTable")
            {
                return (ServiceFactory.getService() as Ufida.T.AA.DR.Interface.IStore).FindById(id);
            }
            else if (dataSourceKey == "RefDepartmentArchTable")
            {
                return (ServiceFactory.getService() as Ufida.T.AA.Interface.IDepartmentService).FindById(id);
            }
            else if (dataSourceKey == "RefMemberTable")
            {
                return (ServiceFactory.getService() as Ufida.T.ME.Interface.IIntegralForGift).FindByIdWithOutDetail(id);
            }
            return (ServiceFactory.getService() as Ufida.T.AA.Interface.IPartnerService).FindById(id);
        }
    }
}
