/*
 * Copies a product BOM, together with every child BOM it references, under a new version.
 * Page_Load builds the voucher head, limits the inventory and child-BOM references by row
 * permission and, on first load, fills the fields from the BOMID query string. The copy action
 * checks the input and rejects a version the source inventory already uses with the same free
 * items. copyBOM then walks the child tree recursively, sharing the dic and dicInvID maps so each
 * child BOM is copied once and gets a unique version. The copies are saved in order of descending
 * BomDepth, and a failed save deletes the copies saved before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Extensions;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Web.Util;
using Ufida.T.Blue.Annotations;
using Lanmeria.EAP.RWS.Base.Attributes;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.Base.Results;
using AjaxPro;
using Ufida.T.EAP.UIP.Base;
using System.Data;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Data;
using Ufida.T.Pattern.Lib.Biz;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.Pattern.Lib.Base.Ctx;
using Ufida.T.FI.Web;
using Ufida.T.DI.Pattern.DTO.Serialization;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Voucher.DTO;
using Ufida.T.EAP.Voucher.DTO.Action;
using Ufida.T.BAP.Base.DataFilter;
using System.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    /// <summary>
    /// TotalCopyBOM 的摘要说明
    /// 产成品总复制
    /// </summary>
    [AjaxNamespace("TotalCopyBOM")]
    public partial class TotalCopyBOM : PageAspx
    {
        /// <summary>
        /// Only the head area of the voucher is shown. The table, title, foot and pop toolbar are
        /// hidden, so the page is one form of left-aligned labelled fields.
        /// </summary>
        private readonly Ufida.T.EAP.Voucher.WebComponent.WebVoucher WebVoucher1 = new Ufida.T.EAP.Voucher.WebComponent.WebVoucher()
        {
            ID = "WebVoucher1",
            ShowPopToolBar = false,
            LabelAlignment = Ufida.T.EAP.Voucher.WebComponent.WebVoucher.EnumAlignment.Left,
            ShowTable = false,
            ShowTitle = false,
            ShowFoot = false,
            ShowHead = true
        };

        /// <summary>
        /// No client handler is set here; the copy runs through the AjaxPro method
        /// CopyButton_Click.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button CopyButton = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "CopyButton",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("50px")
        };

        /// <summary>
        /// Cancel runs only the client function ClickCancel. The success alert and the outer error
        /// alert of the copy pass the same function as their callback.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button CancelButton = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "CancelButton",
            OnClientClick = "javascript:return ClickCancel();",
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("50px")
        };

        /// <summary>
        /// Created in Page_Load. CheckParaCompleted, CopyButton_Click and createNewVersion read
        /// controls through it, so they need Page_Load to have run in the same request.
        /// </summary>
        private VoucherHelper vh;

        /// <summary>
        /// Handles every BOM lookup, row-permission query, table search, save and delete on this
        /// page. The as-cast gives null if the factory returns an object that does not implement
        /// IBOMService.
        /// </summary>
        private IBOMService IBS =
            Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.AA.Interface.IBOMService;

        /// <summary>
        /// Supplies inventory details, the prefilled copy parameters and the highest existing
        /// version of an inventory.
        /// </summary>
        private IInventoryService IIS =
            Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.AA.Interface.IInventoryService;

        /// <summary>
        /// Used by copyBOM to give each copy the VoucherState enum value for code "00".
        /// </summary>
        private Ufida.T.EAP.Interface.IEnumService iEnumService = Ufida.T.EAP.Aop.ServiceFactory.getService()
            as Ufida.T.EAP.Interface.IEnumService;
        /// <summary>
        /// Drop-down filter for both inventory references. It starts with an always-true clause so
        /// Page_Load can append "and ..." parts.
        /// </summary>
        private string ddw = "1=1 ";
        /// <summary>
        /// Filter for the reference window of the inventory controls. It is built like ddw, but
        /// from the second part of the row permission plus a unit condition.
        /// </summary>
        private string refwhere = "1=1 ";

        /// <summary>
        /// Maps each source BOM ID copied in this request, lowercased, to the ID passed for its
        /// copy. A child BOM found again is then linked to that ID instead of being copied a second
        /// time.
        /// </summary>
        private Dictionary<string, string> dic=new Dictionary<string, string>();
        /// <summary>
        /// Holds keys of the form "inventory ID#lowercased version#free item string" for copies
        /// made in this request. copyBOM checks these keys so two copies for the same inventory and
        /// free items do not end up with one version.
        /// </summary>
        private Dictionary<string, string> dicInvID = new Dictionary<string, string>();

        #region 初始页面
        /// <summary>
        /// 页面预加载操作
        /// </summary>
        protected override void Page_PreLoad()
        {
            //加载所有所需要的控件
            AddControls(WebVoucher1);
            CopyButton.AddStyle("margin-bottom: 10px; margin-left: 360px");
            CopyButton.Attributes["class"] = "btn_normal";
            // Controls are added in this order, so the buttons follow the voucher. The cancel
            // button sits 8px after the copy button.
            AddControls(CopyButton);
            CancelButton.AddStyle("margin-bottom: 10px; margin-left: 8px");
            CancelButton.Attributes["class"] = "btn_normal";
            AddControls(CancelButton);
        }

        /// <summary>
        /// 页面强加载方法。
        /// 注意，每个方法最后要加上base.Page_Load71Complete(context);，否则自定义方法生命周期不完整。
        /// </summary>
        /// <param name="context">
        /// context.results中可添加需要的自定义结果（自定义结果必须继承自Lanmeria.EAP.RWS.Base.Results.PageCommonResult）
        /// context.data中可添加大数据量结果（弹出窗口时，只能使用一次context.AddStreamData,context.data中的结果只能被返回给主窗口）
        /// </param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the text of the element AA_TotalCopyBOM_Title with the localized title from
            // the AA resources.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "AA_TotalCopyBOM_Title",
                Text = GetGlobalResourceObject("AA", "AA_TotalCopyBOM_Title")
            });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 页面载入操作
        /// aspx加载服务端代码，先调用基类，再调用派生类方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A past expiry date, no-cache and no-store together stop browsers and proxies from
            // reusing an older response. The prefilled BOM and version are therefore read again on
            // each load.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();

            //初始化页面控件
            InitPage();

            BasePage page = new BasePage();
            //设置此页面的样式--根据skin.config
            page.RegCtlCss(this);

            // Registers this page type with AjaxPro so script can call its [AjaxMethod] members.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());
            // Binds the voucher to TotalCopyBOMDTO and loads the TotalCopyBOM layout. The
            // FindControl calls below depend on the fields this layout creates.
            vh = new VoucherHelper(WebVoucher1, typeof(TotalCopyBOMDTO));
            vh.LoadVoucher("TotalCopyBOM");

            CopyButton.Text = GetGlobalResourceObject("AA", "AA_ExecuteBatchUpdate").ToString();
            CancelButton.Text = GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();
            {
                // The whole reference setup and prefill run only when a current user exists.
                // Without one, the references keep their layout defaults and nothing is prefilled.
                Object obj = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
                if (obj != null)
                {
                    UserInfo info = (UserInfo)obj;

                    var invRefbefore = vh.WebVoucher.FindControl("Inventory") as Ufida.T.EAP.WebControls.RefComboBox;
                    var invRefCodebefore = vh.WebVoucher.FindControl("Inventory_Code") as Ufida.T.EAP.WebControls.RefComboBox;
                    invRefCodebefore.AllowAdd = false;
                    var invRefSpacebefore = vh.WebVoucher.FindControl("Inventory_Specification");
                    var pInv = vh.WebVoucher.FindControl("ChildBOM") as Ufida.T.EAP.WebControls.RefComboBox;
                    var vsubChanelRef = vh.WebVoucher.FindControl("NewVersion");

                    if (invRefbefore != null && invRefCodebefore != null)
                    {
                        // Inventory, inventory code and child BOM are set as non-editable columns;
                        // their values come through the reference controls configured below.
                        vh.Voucher.FindLabelControl("Inventory").SetFieldValue("AllowEditColumn", false);
                        vh.Voucher.FindLabelControl("Inventory_Code").SetFieldValue("AllowEditColumn", false);
                        vh.Voucher.FindLabelControl("ChildBOM").SetFieldValue("AllowEditColumn", false);
                        string rowAuth = GetRowAuth();
                        string rowAuth1 = String.Empty;
                        string rowAuth2 = String.Empty;
                        // The row permission may hold two parts separated by '#': the first goes
                        // into the drop-down filter, the second into the reference-window filter.
                        // For example, "A#B" gives rowAuth1 "A" and rowAuth2 "B"; a value without
                        // '#' is used for both.
                        int hashIndex = rowAuth.IndexOf('#');
                        if (hashIndex > -1)
                        {
                            rowAuth1 = rowAuth.Substring(0, hashIndex);
                            rowAuth2 = rowAuth.Substring(hashIndex + 1, rowAuth.Length - hashIndex - 1);
                        }
                        else
                        {
                            rowAuth1 = rowAuth;
                            rowAuth2 = rowAuth;
                        }
                        // Limits the inventory list to inventories that already own a BOM matching
                        // the row permission.
                        ddw = ddw + "and ID in (select distinct idinventory from aa_bom where" + rowAuth1;
                        // Besides the permission, the reference window keeps only inventories
                        // whose price unit is the stock unit, or whose UnitType equals '595'.
                        refwhere = refwhere + "and Inventorydto.ID in (select distinct idinventory from aa_bom where" + rowAuth2 + " and ((InvUnitPriceDTOs.idunit=InventoryDTO.idUnitByStock) or (InventoryDTO.UnitType='595'))";
                     
                        invRefbefore.RefWhere = ":" + refwhere;
                        invRefbefore.DropDownWhere = ddw;
                        invRefbefore.RefDataSource = "RefInventoryDTO";
                        invRefbefore.AllowAdd = false;
                        invRefbefore.RefContinuumSelectButtonVisible = false;
                        invRefbefore.RefAddPageHeight = "765px";
                        invRefbefore.RefAddPageWidth = "515px";
                        invRefbefore.RefBussCode = "AA1022";

                        // The code control gets the same data source, size, business code and
                        // filters as the name control, so both pick from one list.
                        invRefCodebefore.RefDataSource = "RefInventoryDTO";
                        invRefCodebefore.AllowAdd = false;
                        invRefCodebefore.RefContinuumSelectButtonVisible = false;
                        invRefCodebefore.RefAddPageHeight = "765px";
                        invRefCodebefore.RefAddPageWidth = "515px";
                        invRefCodebefore.RefBussCode = "AA1022";
                        invRefCodebefore.RefWhere = ":" + refwhere;
                        invRefCodebefore.DropDownWhere = ddw;
                        // Narrows the child BOM drop-down with the second row-permission filter
                        // from IBS.
                        pInv.DropDownWhere += GetRowAuth2();
                        if (pInv != null)
                        {
                            pInv.AllowAdd = false;
                        }


                        // Prefill happens only on the first request; a postback keeps what the
                        // user has entered.
                        if (!IsPostBack)
                        {
                            TotalCopyBOMDTO dr = LoadRows();
                            // LoadRows returns an empty DTO when the query gives no usable BOMID,
                            // so a null ID means there is nothing to prefill.
                            if (dr != null && dr.ID != null)
                            {
                                vh.SetDTO(dr);
                                // ChildBOM shows the source version as its text and keeps the
                                // source BOM ID, stored by LoadRows in the dynamic field BOMID, as
                                // its value. CopyButton_Click reads that value as the BOM to copy.
                                pInv.Text = dr.OldVersion;
                                pInv.Value = dr.GetDynamicFieldValue("BOMID").ToString();
                            }
                        }
                    }
                }

            }

            BasePage basePage = new BasePage();
            basePage.RegCtlCss(this);
        }


        private string GetRowAuth()
        {
            return IBS.GetRowAuth();
        }

        /// <summary>
        /// 初始化页面控件
        /// </summary>
        protected void InitPage()
        {
            WebVoucher1.OnRefChanged = "onMyRefChanged";
            //增加帮助按钮栏
            HelpControl.PutContainer(Form, HttpContext.Current.Request.Url.ToString());
        }
        #endregion

        #region 按钮
        /// <summary>
        /// 复制按钮
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public PageLoadContext CopyButton_Click()
        {
            // Entry point called from script. ProcessPostData supplies the context that the
            // overload below fills.
            return ProcessPostData((ctx) =>
            {
                CopyButton_Click(ctx);
            });
        }

        public PageLoadContext CopyButton_Click(PageLoadContext context)
        {
            // Code "0" is returned even when the input check or a save fails and only an alert is
            // shown. "999" is set only when an exception reaches the outer catch.
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                //检查控件输入是否正确
                string message = GetGlobalResourceObject("AA", "TotalCopyBOMError01").ToString();
                // Missing input stops here with an alert, before any service call.
                if (!CheckParaCompleted())
                {
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + message + "');", true);
                    return context;
                }
                var pInv = vh.WebVoucher.FindControl("ChildBOM") as Ufida.T.EAP.WebControls.RefComboBox;
                var vsubChanelRef = vh.WebVoucher.FindControl("NewVersion") as Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox;
                // The source is the BOM held in ChildBOM. The inventory fields only have to be
                // filled in to pass CheckParaCompleted.
                string originalBOMID = pInv.Value.ToString();
                String newVersion = vsubChanelRef.Text;
                BOMDTO orbomdto = IBS.FindById(originalBOMID);
                // The body runs at most once. If another BOM of the source inventory already has
                // the new version and the same free items, an alert is shown and the method
                // returns.
                while (!ValidateVersionOut(orbomdto, newVersion))
                {
                    message = GetGlobalResourceObject("AA", "TotalCopyBOMVersionDiff").ToString();
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + message + "');", true);
                    return context;
                }
                string newBOMID = string.Empty;
                string errorInfo = string.Empty;
                string tipInfo = GetGlobalResourceObject("AA", "TotalCopyBomOK").ToString();
                bool errorFlag = false;
                List<BOMDTO> lbdr = new List<BOMDTO>();
                bool outterflag = true;
                // With the outer flag true, the top copy keeps the entered version exactly, since
                // it was checked above. Nested copies may get "_1" suffixes. newBOMID stays empty
                // here.
                lbdr = copyBOM(originalBOMID,newBOMID,newVersion, outterflag);
                // BomDTOCompare sorts by BomDepth from highest to lowest, so the BOMs with the
                // largest depth are saved first.
                lbdr.Sort(new BomDTOCompare());
                int count = lbdr.Count;
                List<string> savedBomIDs = new List<string>();
                // Saves one BOM at a time; the first failure ends the loop.
                for (int i = 0; i < count; i++)
                {
                    BOMDTO tempBomDTO = lbdr[i];
                    try
                    {
                        IBS.CreateForTotalCopy(tempBomDTO);
                        // IDs are stored already quoted, e.g. 'x', so they join into a list such
                        // as 'x','y' for DeleteBOMByID.
                        savedBomIDs.Add("'" + tempBomDTO.ID.ToString() + "'");
                    }
                    catch (Exception ex)
                    {
                        string eMssage = Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine.GetMessage(ex);
                        // The inventory name and the message are JavaScript-escaped because they
                        // are placed inside a quoted string of the alert script. errorInfo
                        // describes only the BOM that failed.
                        errorInfo = "[" + HttpUtility.JavaScriptStringEncode(tempBomDTO.Inventory.Name) + "]" + HttpUtility.JavaScriptStringEncode(eMssage) + "\\n";
                        errorFlag = true;

                        //把已经保存的还原
                        if (savedBomIDs.Count > 0)
                        {
                            // Removes the copies saved earlier in this run, so a failed copy does
                            // not keep a partial tree.
                            string whereCause = string.Empty;
                            whereCause = string.Join(",", savedBomIDs.ToArray());
                            IBS.DeleteBOMByID(whereCause);
                        }
                        break;
                    }

                }

                if (errorFlag)
                {
                    ClientScript.RegisterStartupScript(GetType(), "ddd", "MessageBox.Alert('d','" + errorInfo + "');", true);
                }
                else
                {
                    //显示成功保存提示框
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + tipInfo + "',ClickCancel);", true);
                }
            }
            catch (Exception e)
            {
                // An unexpected error is shown in an alert, passed to the page exception handler,
                // and returned with code 999 and its message.
                string eMssage = Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine.GetMessage(e);
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + HttpUtility.JavaScriptStringEncode(eMssage) + "',ClickCancel);", true);
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
                context.Code = "999";
                context.Message = e.Message;
            }
            return context;
        }

        /// <summary>
        /// 检查控件输入是否完整
        /// </summary>
        /// <returns></returns>
        protected bool CheckParaCompleted()
        {
            // The result is true only when inventory, inventory code, child BOM and new version
            // all have a value.
            bool isCompleted = false;

            var invRefbefore = vh.WebVoucher.FindControl("Inventory") as Ufida.T.EAP.WebControls.RefComboBox;
            var invRefCodebefore = vh.WebVoucher.FindControl("Inventory_Code") as Ufida.T.EAP.WebControls.RefComboBox;
            var vsubInvRef = vh.WebVoucher.FindControl("ChildBOM") as Ufida.T.EAP.WebControls.RefComboBox;
            var vsubChanelRef = vh.WebVoucher.FindControl("NewVersion") as Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox;
            if (string.IsNullOrEmpty(invRefbefore.Value.ToString())
                || string.IsNullOrEmpty(invRefCodebefore.Value.ToString())
                || string.IsNullOrEmpty(vsubInvRef.Value.ToString())
                || string.IsNullOrEmpty(vsubChanelRef.Text))
            {
                return isCompleted;
            }

            isCompleted = true;
            return isCompleted;
        }

        private TotalCopyBOMDTO LoadRows()
        {
            // Starts as an empty DTO, so callers get a non-null result whatever the query holds.
            TotalCopyBOMDTO trr = new TotalCopyBOMDTO();

            // The query value "undefined" is treated like a missing BOMID.
            if (!string.IsNullOrEmpty(Request.QueryString["BOMID"]) && !Request.QueryString["BOMID"].ToString().Equals("undefined"))
            {
                BOMDTO bom = new BOMDTO();
                string nDocTypeid = Request.QueryString["BOMID"];
                try
                {
                    // Reads the BOM without row permission. Any error counts as a missing BOM, and
                    // the empty DTO is returned.
                    bom = IBS.FindByIdNoAuth(nDocTypeid);
                }
                catch (Exception)
                {
                    bom = null;
                }

                if (bom != null && bom.Idinventory != null)
                {
                    // The copy parameters come from the BOM's inventory. The chosen BOM adds its
                    // own version as OldVersion and its ID as the dynamic field BOMID.
                    trr = IIS.FindTotalUpdateParaById(bom.Idinventory.ToString());
                    trr.OldVersion    = bom.Version;
                    trr.SetDynamicFieldValue("BOMID", nDocTypeid);

                    // The proposed version is derived from the highest existing version of the
                    // inventory, not from the chosen BOM's version. For example, a highest version
                    // of "03" proposes "04".
                    var preOldVersion = getFinalOldVersion(bom.Idinventory.ToString());
                    string newVersion = createNewVersion(preOldVersion);
                    trr.NewVersion    = newVersion;
                }
            }

            return trr;
        }

        /// <summary>
        /// 获取参照行权限
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string GetRowAuth2()
        {
            // Returns the second row-permission filter, which Page_Load appends to the ChildBOM
            // drop-down.
            return IBS.GetRowAuth2();
        }


        [AjaxMethod]
        public InventoryDTO getInvInfo(string invID)
        {
            InventoryDTO dto = new InventoryDTO();
            return IIS.FindById(invID);
        }

        [AjaxMethod]
        public BOMDTO getBOMInfo(string invID)
        {
            BOMDTO dto = new BOMDTO();

            // Single quotes in invID are doubled so the value stays one string literal, and null
            // counts as empty. Only the default BOM of the inventory is read; if there is none, an
            // empty BOMDTO is returned.
            Ufida.T.EAP.Data.UFTable utf = IBS.FindTable("bomdto.idInventory = '" + (invID ?? string.Empty).Replace("'", "''") + "' and bomdto.isDefaultBOM = 1");
            if (utf.Count > 0)
            {
                dto.Version = utf.DataTable.Rows[0]["Version"].ToString();
                dto.ID = utf.DataTable.Rows[0]["ID"].ToString();
            }
            return dto;
        }

        [AjaxMethod]
        public BOMDTO getBOMInfoByID(string BOMID)
        {
            BOMDTO dto = new BOMDTO();
            return IBS.FindById(BOMID);
        }

        /// <summary>
        /// 获取现有版本号
        /// </summary>
        /// <param name="invId"></param>
        /// <returns>现有最大版本号</returns>
        public string getFinalOldVersion(string invId)
        {
            return IIS.getFinalOldVersion(invId);
        }

        /// <summary>
        /// 自动根据旧版本生成新版本
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string createNewVersion(string oldVersion)
        {
            // An empty or null old version yields an empty result, still subject to the length
            // check at the end.
            string newVersion = string.Empty;
            var vNewVersion = vh.WebVoucher.getLabelControl("NewVersion");

            if (!string.IsNullOrEmpty(oldVersion))
            {
                int oldVInt = 0;
                // A plain integer is incremented and keeps its width through zero padding. For
                // example, "007" becomes 8, then "008"; "99" becomes "100", which is longer and
                // needs no padding.
                if (int.TryParse(oldVersion, out oldVInt))
                {
                    oldVInt++;
                    newVersion = oldVInt.ToString();
                    if ((oldVersion.Length - newVersion.Length) > 0)
                    {
                        newVersion = string.Format("{0:D" + oldVersion.Length + "}", oldVInt);
                    }
                }
                else
                {
                    //倒序查找是否有数字
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\d+$");
                    // Only digits at the very end count: "V1.9" matches "9", "A001" matches "001",
                    // "ABC" matches nothing.
                    System.Text.RegularExpressions.Match m = reg.Match(oldVersion);
                    if (!string.IsNullOrEmpty(m.Value))
                    {
                        /********兼容表达式%1,如果数据超过15位，需要将数字分割为2份*******/
                        int mh = m.Value.Length;
                        // A digit run longer than 15 is split into its first 15 digits (high) and
                        // the rest (low), and only low is incremented.
                        decimal high = 0;
                        decimal low = 0;//记录数字后面15位
                        //如果数字超过15位
                        if (mh > 15)
                        {
                            high = decimal.Parse(m.Value.Substring(0, 15));
                            low = decimal.Parse(m.Value.Substring(15, m.Value.Length - 15));
                        }
                        else
                        {
                            low = decimal.Parse(m.Value);
                        }
                        low++;
                        // If the increment pushes low past 15 digits, 1 is carried into high.
                        if (low.ToString().Length > 15)
                        {
                            high++;
                        }
                        // Strips the trailing digits to keep the prefix, e.g. "A001" becomes "A".
                        newVersion = oldVersion.Remove(oldVersion.Length - mh);
                        if (high > 0)
                        {
                            string highStr = high.ToString();
                            if (highStr.Length < 15)
                            {
                                highStr = string.Format("{0:D15}", high.ToString());
                            }
                            newVersion = newVersion + highStr;
                        }

                        // A low part longer than 15 digits is cut to its first 15.
                        if (low.ToString().Length > 15)
                        {
                            newVersion = newVersion + low.ToString().Substring(0, 15);
                        }
                        else
                        {
                            string lowStr = low.ToString();
                            // nohave counts the digits lost when a zero-padded run is incremented.
                            // "A001": 4-1-1=2, so "2" is padded to 3 digits, giving "A002".
                            // "V1.9": 4-3-2=-1, so no padding, giving "V1.10".
                            decimal nohave = oldVersion.Length - newVersion.Length - lowStr.Length;
                            if (nohave > 0)
                            {
                                // For runs longer than 8 digits, only the first 4 digits go
                                // through the int padding. The remaining digits are appended
                                // unchanged.
                                if (lowStr.Length > 8)
                                {
                                    //兼容表达式%1
                                    //整型小于10个字符,如果超过8时位,取前4位再补0
                                    string tmplow = lowStr.Substring(0, 4);
                                    string tmplow2 = lowStr.Substring(4, lowStr.Length - 4);
                                    lowStr = string.Format("{0:D" + (nohave + 4) + "}", int.Parse(tmplow));
                                    lowStr = lowStr + tmplow2;
                                }
                                else
                                {
                                    //兼容表达式%1
                                    lowStr = string.Format("{0:D" + (nohave + lowStr.Length) + "}", int.Parse(lowStr));
                                }
                            }
                            newVersion = newVersion + lowStr;
                        }
                    }
                    else
                    {
                        // A version with no trailing digits gets "_1" appended, e.g. "ABC" becomes
                        // "ABC_1".
                        newVersion = oldVersion + "_1";
                    }
                }
            }
            // A result longer than the NewVersion field's MaxShowLength is dropped: an empty
            // string is returned and an alert is registered.
            if (newVersion.Length > vNewVersion.MaxShowLength)
            {
                newVersion = string.Empty;
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','自动生成的新版本号超长！');", true);
            }
            return newVersion;
        }

        /// <summary>
        /// 复制BOM总复制用
        /// </summary>
        /// <param name="originalBOMID"></param>
        /// <param name="newBOMID"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        private List<BOMDTO> copyBOM(string originalBOMID, string newBOMID, string version,bool isOutterflag)
        {
            // The mapping is recorded before the children are walked. Any later reference to this
            // BOM within the same request is then linked, not copied again.
            dic.Add(originalBOMID.ToLower(), newBOMID.ToLower());
            List<BOMDTO> lstSelf = new List<BOMDTO>();
            List<BOMDTO> lbdr_All = new List<BOMDTO>();
            BOMDTO tempbdr = new BOMDTO();
            // The source is read without row permission, and the copy is built on the loaded
            // object.
            tempbdr = IBS.FindByIdNoAuth(originalBOMID);
            if (string.IsNullOrEmpty(newBOMID))
            {
                tempbdr.ID = newBOMID;//保存时会自动生成ID,不用担心
            }
            else
            {
                tempbdr.ID = newBOMID;
            }
            //增加辅助属性也相同的判断条件
            string freeitemValue = string.Empty;
            string freeitemTemp = string.Empty;
            string prop = "freeitem{0}";
            // Builds a text of free items 0 to 9, e.g. "0:null1:Red2:null...". It goes into the
            // dicInvID key, so one inventory with different free items may reuse a version.
            for (int i = 0; i < 10; i++)
            {
                freeitemTemp = i.ToString() + ":";
                freeitemTemp += tempbdr.GetDynamicFieldValue(string.Format(prop, i.ToString())) == null
                    ? "null"
                    : tempbdr.GetDynamicFieldValue(string.Format(prop, i.ToString())).ToString();
                freeitemValue += freeitemTemp;
            }

            tempbdr.Version = version;
            // Only nested copies adjust their version. "_1" is appended while the database has
            // another BOM of the inventory with that version and free items, or this run has
            // already used it. For example, "2" becomes "2_1", then "2_1_1".
            if (!isOutterflag)
            {
                while (!ValidateVersion(tempbdr, tempbdr.Version)
                    //增加辅助属性也相同的判断条件
                    || this.dicInvID.ContainsKey(tempbdr.Idinventory.ToString() + "#" + tempbdr.Version.ToLower() + "#" + freeitemValue))
              {
                  tempbdr.Version += "_1";
              }
            }

            //增加辅助属性也相同的判断条件
            dicInvID.Add(tempbdr.Idinventory.ToString() + "#" + tempbdr.Version.ToLower() + "#" + freeitemValue, string.Empty);
            // The copy starts as a new, enabled, non-default and unaudited voucher made by the
            // current user. Revision and source-voucher links are cleared.
            tempbdr.Disabled = false;
            tempbdr.IsDefaultBom = false;
            tempbdr.Status = Ufida.T.EAP.Domains.DTOStatus.New;
            tempbdr.VoucherState = iEnumService.getEnumValue("VoucherState", "00");
            tempbdr.Auditor = null;
            tempbdr.SetFieldValue("auditorID", string.Empty);
            tempbdr.SetFieldValue("auditeddate", null);
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            tempbdr.Maker = userInfo.PersonName;
            // int.Parse throws FormatException if the user ID is not numeric.
            tempbdr.MakerId = int.Parse(userInfo.UserID);
            tempbdr.MadeDate = DateTime.Now;
            tempbdr.UpdatedBy = userInfo.PersonName;
            tempbdr.Updated = DateTime.Now;
            tempbdr.Reviser = null;
            tempbdr.ReviserId = 0;
            tempbdr.ReviserDate = DateTime.MinValue;
            tempbdr.IdsourceVoucherType = null;
            tempbdr.SourceVoucherTypeName = null;
            tempbdr.SourceVoucherCode = null;
            tempbdr.SourceVoucherDetailId = null;
            tempbdr.SourceVoucherId = null;

            //子件ID置为新BOMID,将复制的BOM指示抛弃掉，应为是总复制，层级关系不变
            foreach (BOMChildDTO child in tempbdr.BOMChildDTOs)
            {
                // Every child line is pointed at the new BOM ID passed in.
                child.Idbom = newBOMID;
                //递归复制
                if (child.IdchildBOM != null)
                {
                    //限制重复BOM的复制次数
                    if (!dic.ContainsKey(child.IdchildBOM.ToString()))
                    {
                        string childNewBOMID = string.Empty;
                        lbdr_All.AddRange(copyBOM(child.IdchildBOM.ToString(), childNewBOMID, version,false));
                        child.IdchildBOM = childNewBOMID;
                        child.ChildBOM = null;
                    }
                    else
                    {
                        child.IdchildBOM = dic[child.IdchildBOM.ToString()];
                        child.ChildBOM = null;
                    }
                }
            }

            // The result lists this BOM first, followed by its descendants in the order they were
            // found, depth first.
            lstSelf.Add(tempbdr);
            lstSelf.AddRange(lbdr_All);
            return lstSelf;
        }




        /// <summary>
        /// 拼接辅助属性的过滤条件
        /// </summary>
        /// <returns></returns>
        public string getFreeitemInfo(BOMDTO bomdto, string dtoName)
        {
            // Adds a clause for each dynamic key containing "freeitem". For example, freeitem1
            // with value A'B gives "and isnull(BOMDTO.freeitem1,'') = 'A''B'"; a null value
            // compares with ''.
            string conn = string.Empty;
            if (bomdto.DynamicPropertyKeys.Count > 0)
            {
                foreach (var key in bomdto.DynamicPropertyKeys)
                {
                    if (key.ToLower().Contains("freeitem"))
                    {
                        //拼字段解析为DTO
                        conn += "and isnull({0}.{1},'') = '{2}'";
                        object o = bomdto.GetDynamicFieldValue(key);
                        string value = o == null ? string.Empty : o.ToString().Replace("'", "''");
                        conn = string.Format(conn, dtoName, key, value);
                    }
                }
            }

            return conn;
        }


        private bool ValidateVersionOut(BOMDTO bomdto, string newVersion)
        {
            // Returns true when the BOM, its inventory or an ID is missing, so no version conflict
            // is reported.
            if (bomdto == null || bomdto.Inventory == null || bomdto.Inventory.ID == null || bomdto.ID == null || bomdto.ID.ToString() == "null")
            {
                return true;
            }

            string tmpNewVersion = newVersion;
            tmpNewVersion = tmpNewVersion.Replace("'", "''");
            string freeItemStr = getFreeitemInfo(bomdto, "BOMDTO");
            // For version 2, inventory X and freeitem1 Red, this builds " BOMDTO.Version='2' and
            // BOMDTO.idinventory='X' and isnull(BOMDTO.freeitem1,'') = 'Red'". The result is true
            // only when no BOM matches, and the source BOM itself counts as a match.
            string filter = " BOMDTO.Version='" + tmpNewVersion + "' and BOMDTO.idinventory='" + bomdto.Inventory.ID.ToString() + "' " + freeItemStr;
            UFTable t1 = IBS.FindTable("BOMDTO.id", filter);
            if (t1 == null)
            {
                return true;
            }

            if (t1.DataTable.Rows.Count <= 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 页面复制，不校验新生成的bom
        /// </summary>
        /// <param name="bomdto"></param>
        /// <param name="newVersion"></param>
        /// <returns></returns>
        private bool ValidateVersion(BOMDTO bomdto, string newVersion)
        {
            if (bomdto == null || bomdto.Inventory == null || bomdto.Inventory.ID == null || bomdto.ID == null || bomdto.ID.ToString() == "null")
            {
                return true;
            }

            string tmpNewVersion = newVersion;
            tmpNewVersion = tmpNewVersion.Replace("'", "''");
            string freeItemStr = getFreeitemInfo(bomdto, "BOMDTO");
            // Unlike ValidateVersionOut, this excludes the BOM's own ID. The copy, which still
            // carries fields of its source, therefore does not clash with itself.
            string filter = " BOMDTO.Version='" + tmpNewVersion + "' and BOMDTO.idinventory='" + bomdto.Inventory.ID.ToString() + "' and BOMDTO.ID<>'" + bomdto.ID.ToString() + "' " + freeItemStr;
            UFTable t1 = IBS.FindTable("BOMDTO.id", filter);
            if (t1 == null)
            {
                return true;
            }

            if (t1.DataTable.Rows.Count <= 0)
            {
                return true;
            }

            return false;
        }
        #endregion


        #region 排序类

        /// <summary>
        /// Negates the ascending depth comparison, so sorting puts the larger BomDepth first. A
        /// null on either side compares as equal.
        /// </summary>
        public class BomDTOCompare : IComparer<BOMDTO>
        {
            public int Compare(BOMDTO x, BOMDTO y)
            {
                int result = 0;
                if (x != null && y != null)
                {
                    result = x.BomDepth.CompareTo(y.BomDepth);
                }

                return -result;
            }
        }

        #endregion

    }
}
