/*
 * Builds a coding-settings page with two tabs, each showing a fixed-size page view, plus two tip
 * labels and Save/Exit buttons. The buttons only run client script and never post back. Captions
 * come from the SM global resource set. The browser fills its trees through LoadTreeNodes. A
 * "root" request lists entries from the doc code table of module "System" (for voucher coding) or
 * "AA" (for anything else). Expanding a System entry sends its Code back, and that Code is then
 * used as the module name to list the voucher types visible for coding.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.RequestResponse;
using Lanmeria.EAP.RWS.Base.Resources;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Utils;
using Lanmeria.EAP.RWS.UIP.Resource;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Core.Exception;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebControls;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using EAP_Page = Lanmeria.EAP.TSystem.Web.UI.Page;
using Ufida.T.EAP.Aop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Ufida.T.EAP.UIP;

namespace Lanmeria.EAP.RWS.UIP.SM.CodingSetting
{
    /// <summary>
    /// AjaxPro exposes this class's [AjaxMethod] members to script under the client namespace
    /// "Main".
    /// </summary>
    [AjaxNamespace("Main")]
    public class Main : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// SelectedIndex 0 shows PageView1 first, which matches the tab strip's own SelectedIndex
        /// 0.
        /// </summary>
        private readonly MultiPage RadMultiPage1 = new MultiPage
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0
        };

        /// <summary>
        /// MultiPageID links this strip to RadMultiPage1 by its ID string, so selecting a tab
        /// switches the visible view. The OnClient properties name client script functions called
        /// while a tab is being selected and after it is selected.
        /// </summary>
        private readonly TabStrip RadTabStrip1 = new TabStrip
        {
            ID = "RadTabStrip1",
            MultiPageID = "RadMultiPage1",
            OnClientTabSelecting = "OnTabSelecting",
            OnClientTabSelected = "OnTabSelected",
            SelectedIndex = 0,
            Skin = "Ufida",
            Width = new Unit("100%"),
            Height = new Unit("28px")
        };

        /// <summary>
        /// PageViewID pairs each tab with a view by ID: Tab1 reveals PageView1 and Tab2 reveals
        /// PageView2.
        /// </summary>
        private readonly Tab Tab1 = new Tab
        {
            ID = "Tab1",
            PageViewID = "PageView1",
            Width = new Unit("55px")
        };

        private readonly Tab Tab2 = new Tab
        {
            ID = "Tab2",
            PageViewID = "PageView2",
            Width = new Unit("55px")
        };

        /// <summary>
        /// Both views share the same 668x410 px size.
        /// </summary>
        private readonly PageView PageView1 = new PageView
        {
            ID = "PageView1",
            Width = new Unit("668px"),
            Height = new Unit("410px")
        };

        private readonly PageView PageView2 = new PageView
        {
            ID = "PageView2",
            Width = new Unit("668px"),
            Height = new Unit("410px")
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
        {
            ID = "Label1"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
        {
            ID = "Label2"
        };

        /// <summary>
        /// OnClientClick calls the client Save function and then returns false, which cancels the
        /// button's postback, so saving is handled entirely in script.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            CssClass = "btn_normal big",
            ID = "btnOK",
            OnClientClick = "Save();return false;"
        };
        /// <summary>
        /// Same pattern as btnOK: BeforePageClose runs in the browser and the postback is
        /// suppressed.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            CssClass = "btn_normal big",
            ID = "btnCancel",
            OnClientClick = "BeforePageClose();return false;"
        };

        /// <summary>
        /// Views go into the multi-page and tabs into the strip before each container is added to
        /// the page. Texts are then read from the SM resource set and assigned to the controls.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.RadMultiPage1.PageViews.Add(this.PageView1);
            this.RadMultiPage1.PageViews.Add(this.PageView2);
            this.AddControls(this.RadMultiPage1);

            this.RadTabStrip1.Tabs.Add(this.Tab1);
            this.RadTabStrip1.Tabs.Add(this.Tab2);
            this.AddControls(this.RadTabStrip1);

            #region 国际化

            this.Tab1.Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Tab1");//交易类编码
            this.Tab2.Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Tab2");//查询类编码

            this.Label1.Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_VoucherTip1");//提示：选择单据类型以便定义其编码规则或流水号
            this.AddControls(this.Label1);

            this.Label2.Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_VoucherTip2");//提示：选择前缀以便定义其编码规则或流水号
            this.AddControls(this.Label2);

            this.btnOK.Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Save");//保存
            this.AddControls(this.btnOK);
            this.btnCancel.Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Exit");//退出
            this.AddControls(this.btnCancel);

            #endregion
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Queues a replace-text result so the element identified by
            // "Resources:SM,SM_VoucherCoding_title" receives the localized page title.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:SM,SM_VoucherCoding_title",
                Text = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_title")
            });
            // The base handler runs only after the title result has been added to the context.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers Main with AjaxPro so the browser can call LoadTreeNodes.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(Main));
            // Places the help container on the form, keyed by the full URL of the current request.
            Ufida.T.UIP.Util.HelpControl.PutContainer(this.Form, HttpContext.Current.Request.Url.ToString());
        }

        /// <summary>
        /// Dispatches on the node value. For "root", codingType "voucher" maps to module "System"
        /// and any other codingType, e.g. "archive", maps to "AA". Every other value is treated as
        /// a node being expanded.
        /// </summary>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value, string codingType)
        {
            if (value == "root")
            {
                string moduleName = codingType == "voucher" ? "System" : "AA";
                return GetRootTreeNodes(moduleName);
            }
            else
            {
                // Non-root values only produce children for codingType "voucher"; any other type
                // gets an empty list.
                return GetItemNodes(value, codingType);
            }
        }

        /// <summary>
        /// 获取根节点的信息
        /// </summary>
        /// <returns></returns>
        private List<TreeNodeInfo> GetRootTreeNodes(string moduleName)
        {
            List<TreeNodeInfo> list = new List<TreeNodeInfo>();
            IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;
            // Loads the module's doc code table as VoucherTypeDTO objects; a null result leaves
            // the list empty.
            IList itemList = voucherTypeService.FindDocCodeTable(moduleName).getDTOs(new VoucherTypeDTO(), 2);
            if (itemList != null)
            {
                foreach (VoucherTypeDTO item in itemList)
                {
                    TreeNodeInfo treeNode = new TreeNodeInfo();
                    // AA rows become leaves keyed by numeric ID. System rows are keyed by Code and
                    // have no IsLeaf set, so they can be expanded, and expanding one passes that
                    // Code back as the module name.
                    if (moduleName == "AA")
                    {
                        treeNode.Value = item.ID.ToString();
                        treeNode.Text = item.Name;
                        treeNode.IsLeaf = true;
                    }
                    else
                    {
                        treeNode.Value = item.Code;
                        treeNode.Text = item.Name;
                    }
                    list.Add(treeNode);
                }
            }
            return list;
        }

        /// <summary>
        /// 根据节点Value 和 codingType 获取节点值
        /// </summary>
        /// <param name="nodeValue">当前节点Value</param>
        /// <param name="codingType">codingType  两种类型 voucher archive</param>
        /// <returns></returns>
        private List<TreeNodeInfo> GetItemNodes(string nodeValue, string codingType)
        {
            List<TreeNodeInfo> list = new List<TreeNodeInfo>();
            if (codingType == "voucher")
            {
                IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;
                // Null becomes an empty string, and each single quote is doubled so the value
                // stays inside the quoted literal below; for example, O'K becomes O''K.
                string safeNodeValue = (nodeValue ?? string.Empty).Replace("'", "''");
                // Selects voucher types flagged isCodingVisible=1 for this module, ordered by
                // displayOrder. Each becomes a leaf keyed by its ID.
                IList itemList = voucherTypeService.FindTable(" 1=1 and isCodingVisible=1 and moduleName='" + safeNodeValue + "' order by displayOrder ").getDTOs(new VoucherTypeDTO(), 2);
                if (itemList != null)
                {
                    foreach (VoucherTypeDTO item in itemList)
                    {
                        TreeNodeInfo treeNode = new TreeNodeInfo();
                        treeNode.Value = item.ID.ToString();
                        treeNode.Text = item.Name;
                        treeNode.IsLeaf = true;
                        list.Add(treeNode);
                    }
                }
            }
            // Empty when the type is not "voucher" or no rows match.
            return list;
        }
    }
}
