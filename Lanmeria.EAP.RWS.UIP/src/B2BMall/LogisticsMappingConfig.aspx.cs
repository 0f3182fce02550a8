/*
 * Maps two settings, express company and tracking number, to user-defined voucher fields. On the
 * first, non-postback load it takes the enabled fields from the shared _service and finds the
 * previously saved pair among them. It then builds two read-only combo boxes preset to that pair
 * and emits a hasData script flag. SaveSelectedItems, called through AjaxPro, writes the chosen
 * pair back through the same service.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebControls;


namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    /// <summary>
    /// Client script reaches SaveSelectedItems under this AjaxPro namespace.
    /// </summary>
    [AjaxNamespace("B2BMall_LogisticsMappingConfig")]
    public class LogisticsMappingConfig : BasePage
    {
        /// <summary>
        /// Fetched once per page instance in a field initializer and shared by every method below.
        /// </summary>
        Ufida.T.B2BMall.Interface.IB2BDeliveryVoucherService _service = ServiceFactory.getService<Ufida.T.B2BMall.Interface.IB2BDeliveryVoucherService>();

       
        /// <summary>
        /// The placeholders are added here while still empty. Page_Load fills them later, on first
        /// load only.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(HolderRcbExpressCompany);
            this.AddControls(HolderRcbTrackingNumber);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //不缓存页面
            Response.Buffer = true;
            // Setting the expiry in the past, Expires to -1 and no-cache keeps the browser from
            // caching the page, so reopening it reads the saved mapping again.
            Response.ExpiresAbsolute = System.DateTime.Now.AddSeconds(-1);
            Response.Expires = -1;
            Response.CacheControl = "no-cache";
            // Runs on every request, postbacks included, so the AjaxPro proxy is always
            // registered.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(LogisticsMappingConfig));

            // Combo boxes and the hasData script are built only on the first request. A postback
            // leaves both placeholders empty.
            if (!IsPostBack)
            {
                List<EnumItem> dataSource = GetDataSource();
                Tuple<EnumItem, EnumItem> selectedUserDefnvcItems = GetSelectedUserDefnvcItems(dataSource);
                LoadControl(dataSource, selectedUserDefnvcItems);

                // With no enabled fields this emits "var hasData=false;". With one or more it
                // emits "var hasData=true;".
                string jsInit = string.Format("var hasData={0};", dataSource.Count > 0 ? "true" : "false");
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", jsInit, true);
            }
        }

        /// <summary>
        /// 获取参照框数据源
        /// </summary>
        /// <returns></returns>
        private List<EnumItem> GetDataSource()
        {
            List<EnumItem> source = new List<EnumItem>();
            // Keys are field ids and values are display names.
            Dictionary<string, string> allUserDefnvcIdFieldInfo = _service.GetVoucherEnabledDefnvcs();
            // The early return gives the same empty list the loop would give.
            if (allUserDefnvcIdFieldInfo.Count == 0)
            {
                return source;
            }
            foreach (var kv in allUserDefnvcIdFieldInfo)
            {
                // The dictionary key serves as both Id and Code.
                source.Add(new EnumItem { Id = kv.Key, Code = kv.Key, Name = kv.Value });
            }
            return source;
        }

        /// <summary>
        /// 获取用户上传设置中已保存过的自定义项
        /// </summary>
        /// <returns></returns>
        private Tuple<EnumItem, EnumItem> GetSelectedUserDefnvcItems(List<EnumItem> dataSource)
        {
            EnumItem userDefnvcItem1 = null;
            EnumItem userDefnvcItem2 = null;
            // Returns the saved pair of field ids: Item1 for express company and Item2 for
            // tracking number.
            Tuple<string, string> selectedItem = _service.GetMappedUserDefnvc();

            // With nothing saved, both items stay null and neither combo box is preset.
            if (selectedItem != null)
            {
                foreach (EnumItem item in dataSource)
                {
                    // string.CompareTo is a culture-sensitive comparison. A saved id that is no
                    // longer among the enabled fields matches nothing, so that slot comes back
                    // null and shows empty. If both saved ids are equal, both slots get the same
                    // item.
                    if (!string.IsNullOrEmpty(selectedItem.Item1) && selectedItem.Item1.CompareTo(item.Id) == 0)
                    {
                        userDefnvcItem1 = item;
                    }
                    if (!string.IsNullOrEmpty(selectedItem.Item2) && selectedItem.Item2.CompareTo(item.Id) == 0)
                    {
                        userDefnvcItem2 = item;
                    }
                }
            }
            // Always returns a tuple, even when one or both items are null.
            return Tuple.Create(userDefnvcItem1, userDefnvcItem2);
        }

        /// <summary>
        /// 加载参照框控件到页面
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="selectedUserDefnvcItems"></param>
        private void LoadControl(List<EnumItem> dataSource, Tuple<EnumItem, EnumItem> selectedUserDefnvcItems)
        {
            // Both combo boxes name "DropDownPanelID", which is the ID of the DropDownComboList
            // added at the end of this method.
            Ufida.T.EAP.WebControls.RefComboBox rcbExpressCompany = new RefComboBox()
            {
                ID = "rcbExpressCompany",
                DropDownPanelID = "DropDownPanelID",
                Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(240)
            };
            // The same list instance is the item source for both boxes.
            rcbExpressCompany.EnumItems = dataSource;
            rcbExpressCompany.EnumName = "ExpressCompanyInfo";
            // With editing off, only listed items can be chosen. The empty row is shown as an
            // option as well.
            rcbExpressCompany.AllowEdit = false;
            rcbExpressCompany.ShowEmptyRow = true;
            //主页回填
            if (selectedUserDefnvcItems != null && selectedUserDefnvcItems.Item1 != null)
            {
                // Presets the box with the item's id as Value and its name as Text.
                rcbExpressCompany.Value = selectedUserDefnvcItems.Item1.Id;
                rcbExpressCompany.Text = selectedUserDefnvcItems.Item1.Name;
            }
            HolderRcbExpressCompany.Controls.Add(rcbExpressCompany);

            Ufida.T.EAP.WebControls.RefComboBox rcbTrackingNumber = new RefComboBox()
            {
                ID = "rcbTrackingNumber",
                DropDownPanelID = "DropDownPanelID",
                Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(240)
            };
            // Same source and settings as the express company box, but with its own EnumName.
            rcbTrackingNumber.EnumItems = dataSource;
            rcbTrackingNumber.EnumName = "TrackingNumberInfo";
            rcbTrackingNumber.AllowEdit = false;
            rcbTrackingNumber.ShowEmptyRow = true;
            //主页回填
            if (selectedUserDefnvcItems != null && selectedUserDefnvcItems.Item2 != null)
            {
                rcbTrackingNumber.Value = selectedUserDefnvcItems.Item2.Id;
                rcbTrackingNumber.Text = selectedUserDefnvcItems.Item2.Name;
            }
            HolderRcbTrackingNumber.Controls.Add(rcbTrackingNumber);

            //dropDownPanelID是控件内部定义的
            DropDownComboList list = new DropDownComboList()
            {
                ID = "DropDownPanelID",
                ShowAddButton = false
            };
            //将配置入口和参照框放到同一个下拉菜单里，该下拉菜单在“物流单号”参照框控件下面
            HolderRcbTrackingNumber.Controls.Add(list);
        }

        /// <summary>
        /// Needs read access to session state. The two ids are passed to the service as received,
        /// with no check against the enabled list.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public void SaveSelectedItems(string userDefnvc1, string userDefnvc2)
        {
            _service.SaveMappedUserDefnvc(userDefnvc1, userDefnvc2);
        }

        /// <summary>
        /// The two placeholders receive the combo boxes. HolderRcbTrackingNumber also receives the
        /// shared drop-down list.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder HolderRcbExpressCompany = new Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder() { ID = "HolderRcbExpressCompany" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder HolderRcbTrackingNumber = new Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder() { ID = "HolderRcbTrackingNumber" };
    }
}
