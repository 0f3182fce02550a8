/*
 * Shows a tree of inventory classes for the user to choose from, with OK and Cancel buttons
 * handled in client script. Page_Load rejects users who are not signed in and then builds a
 * per-user session key. When isAppend is "1" on the first load, it writes the already chosen class
 * ids into a hidden field, reading them from the check voucher's saved settings when an id is
 * given and from the session otherwise. LoadTree is called through AjaxPro and nests the flat
 * class list under one root node by matching each class's Idparent.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using WebControl = Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.ST.StockInnerProcess
{
    /**
     *     产品资料选择存货分类页面
     */
    [AjaxNamespace("SelectInventoryClass")]
    public class SelectInventoryClass : BasePage
    {
        /// <summary>
        /// Returning false after the client handler stops the button from posting the form back.
        /// </summary>
        private readonly WebControl.Button btnOK = new WebControl.Button { ID = "btnOK", OnClientClick = "btnOK_Click();return false;" };

        private readonly WebControl.Button btnCancel = new WebControl.Button { ID = "btnCancel", OnClientClick = "btnCancel_Click();return false;" };

        /// <summary>
        /// Carries the preselected class ids to client script in "#id#id#" form; it is left empty
        /// unless the append path finds any ids.
        /// </summary>
        private readonly HtmlInputHidden hdSelectedInventoryClass = new HtmlInputHidden { ID = "hdSelectedInventoryClass" };

        /// <summary>
        /// The "as" cast yields null if the factory's object does not implement
        /// IInventoryClassService, and LoadTree uses this field without a check.
        /// </summary>
        private IInventoryClassService inventoryClassService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IInventoryClassService;

        private string SessionKey_SelectedInventoryClass = string.Empty;

        protected string strVoucherName = string.Empty;

        protected override void Page_PreLoad()
        {
            AddControls(btnOK);
            AddControls(btnCancel);
            AddControls(hdSelectedInventoryClass);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(SelectInventoryClass));
            try
            {
                // The exception is thrown inside its own try only so that the shared exception
                // handler deals with the missing login; the return then skips the rest of the page
                // setup.
                if (TPContext.Current.User == null || !TPContext.Current.User.IsLogin)//未登录
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                return;
            }
            // Set after the login check, once BusinessContext holds the signed-in user.
            SessionKey_SelectedInventoryClass = string.Format("CheckVoucher_SelectedInventoryClass_{0}",BusinessContext.Current.UserInfo.UserID);
            if (!IsPostBack)
            {
                // The CSS registration runs only on the first request, using a separate BasePage
                // instance that is passed this page.
                BasePage bp = new BasePage();
                bp.RegCtlCss(this);
            }
            // When a resource is missing, the button keeps its default text.
            Object resourceText = GetGlobalResourceObject("ST", "ClientTip_Common_OK");
            if (resourceText != null)
            {
                btnOK.Text = resourceText.ToString();
            }
            this.Page.Title = GetGlobalResourceObject("ST", "ClientTip_Common_SelectInventoryClass_03").ToString();
            resourceText = GetGlobalResourceObject("ST", "ClientTip_Common_Cancel");
            if (resourceText != null)
            {
                btnCancel.Text = resourceText.ToString();
            }
            if (!IsPostBack)
            {
                if (Request["isAppend"] == "1")
                {
                    Object idCheckVoucher = Request["idCheckVoucher"];
                    // A blank or whitespace-only voucher id is turned into null, which sends the
                    // lookup to the session instead of the database.
                    if (string.IsNullOrWhiteSpace(idCheckVoucher as string))
                    {
                        idCheckVoucher = null;
                    }
                    IList<Object> list = GetSelectedInventoryClassList(idCheckVoucher);
                    if (list != null && list.Any())
                    {
                        // The ids [3, 7, 12] become "#3#7#12#"; the outer # marks give every id a
                        // delimiter on both sides.
                        hdSelectedInventoryClass.Value = string.Format("#{0}#", string.Join("#", list.ToArray()));
                    }
                }
            }
        }

        /// <summary>
        /// A null id means the voucher is not yet saved, so the current user's session list is
        /// used; otherwise its settings are read from the database.
        /// </summary>
        private IList<Object> GetSelectedInventoryClassList(Object idCheckVoucher)
        {
            if (idCheckVoucher == null)
            {
                return GetSelectedInventoryClassListFromSession();
            }
            return GetSelectedInventoryClassListFromDb(idCheckVoucher);
        }

        private IList<Object> GetSelectedInventoryClassListFromDb(Object idCheckVoucher)
        {
            // A null list from the service is passed back as null, and the caller then leaves the
            // hidden field empty.
            IList<CheckVoucherSelectInventoryClassSettingDTO> list = (ServiceFactory.getService() as ICheckVoucher).FindSelectedInventoryClassList(idCheckVoucher);
            if (list != null)
            {
                return list.Select(ele => (Object)ele.IDInventoryClass).ToList();
            }
            return null;
        }

        private IList<Object> GetSelectedInventoryClassListFromSession()
        {
            // The "as" cast yields null when the key is unset or holds another type, with the same
            // empty result.
            IList<CheckVoucherSelectInventoryClassSettingDTO> list = TPContext.Current.Session[SessionKey_SelectedInventoryClass] as IList<CheckVoucherSelectInventoryClassSettingDTO>;
            if (list != null)
            {
                return list.Select(ele => (Object)ele.IDInventoryClass).ToList();
            }
            return null;
        }

        /// <summary>
        /// 加载树
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public IList<TreeNodeInfo> LoadTree()
        {
            // Reads all classes ("1=1") sorted by Code; Where keeps that order, so siblings in the
            // tree stay sorted by code.
            var objList = inventoryClassService.FindTable("Name,ID,Code,Idparent", "1=1 Order By Code ").getDTOs(new InventoryClassDTO());
            string strName = GetGlobalResourceObject("ST", "ClientTip_Common_SelectInventoryClass_02").ToString();
            List<TreeNodeInfo> tree = new List<TreeNodeInfo>();
            // The synthetic root has a null ID, so its children are the classes with a null
            // Idparent; its IsLeaf is set again by LoadTreeNode.
            LocalTreeNodeInfo treeNode = new LocalTreeNodeInfo();
            treeNode.ID = null;
            treeNode.Value = "0";
            treeNode.Text = strName;
            treeNode.IsLeaf = false;
            LoadTreeNode(treeNode, objList.OfType<InventoryClassDTO>());
            tree.Add(treeNode);
            return tree;
        }

        private void LoadTreeNode(LocalTreeNodeInfo treeNode, IEnumerable<InventoryClassDTO> inventoryClassList)
        {
            // Each call scans the whole list for the node's children and recurses into each one
            // before adding it, so descendants are nested at any depth.
            var childList = inventoryClassList.Where(ele => (treeNode.ID == null) ? ele.Idparent == null : treeNode.ID.Equals(ele.Idparent)).ToList();
            foreach (InventoryClassDTO ele in childList)
            {
                var childTreeNode = ParseTreeNodeInfo(ele);
                LoadTreeNode(childTreeNode, inventoryClassList);
                treeNode.Items.Add(childTreeNode);
            }
            // A node with no children, including the root when no top-level classes exist, is
            // marked as a leaf.
            if (childList.Any())
            {
                treeNode.IsLeaf = false;
            }
            else
            {
                treeNode.IsLeaf = true;
            }
        }

        private LocalTreeNodeInfo ParseTreeNodeInfo(InventoryClassDTO inventoryClassDTO)
        {
            // Value holds the ID as a string for the client, while ID keeps the original object
            // for matching against Idparent.
            var result = new LocalTreeNodeInfo()
            {
                ID = inventoryClassDTO.ID,
                Value = inventoryClassDTO.ID.ToString(),
                Text = inventoryClassDTO.Name.ToString(),
            };
            return result;
        }

        /// <summary>
        /// Adds the raw ID because TreeNodeInfo's Value is a string, and parent matching in
        /// LoadTreeNode uses Equals on the unconverted ID.
        /// </summary>
        public class LocalTreeNodeInfo : TreeNodeInfo
        {
            public Object ID { get; set; }
        }
    }
}
