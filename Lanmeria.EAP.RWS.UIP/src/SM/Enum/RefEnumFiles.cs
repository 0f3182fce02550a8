/*
 * Code-behind for a picker page that lists the enums returned by the enum service in a drop-down
 * combo. Page_PreLoad builds and captions the label, combo, drop-down panel and OK button.
 * Page_Load then turns off response caching, configures the combo and reads an optional EnumName
 * query value. On first load only, it also fills the combo from getShowEnums and registers a
 * ThemeName script variable. Page_LoadComplete queues the localized text replacements.
 */
using System;














using Ufida.T.EAP.WebControls;

using AjaxPro;

using Ufida.T.CodeBehind;

using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;

using Ufida.T.EAP.AopBase;



using Ufida.T.EAP.Domains;

using Ufida.T.EAP.DataCollection.Interface;

using Ufida.T.EAP.Channel;

using Ufida.T.EAP.DataAccess;

using Ufida.T.EAP.Data;

using Ufida.T.EAP.DataStruct;




using Ufida.T.EAP.MDP.Pub;

using Ufida.T.EAP.Interface;

using Ufida.T.EAP.WebServices;

using System.ServiceModel;
using Ufida.T.EAP.Management;







using Ufida.T.EAP.Management.Channel;

using Ufida.T.DataService;

using Ufida.T.EAP.ChannelHelper;

using Ufida.T.SM.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using System.Web;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.SM.Enum

{
    public class RefEnumFiles : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// Drop-down panel that the combo opens. Page_Load ties it to RefComboBox1 by this ID.
        /// </summary>
        readonly DropDownComboList DropDownComboList = new DropDownComboList
        {
            ID = "DropDownComboList"
          
        };
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LabTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
        {
            
            ID="LabTitle"
          
        };
        readonly RefComboBox RefComboBox1 = new RefComboBox
        {
          
            ID="RefComboBox1"
         
        };
        /// <summary>
        /// The client click calls btOkClick() and then returns false, so the button does not post
        /// back by itself.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSave = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            CssClass="btn_normal big",
            ID = "btnSave",
            AccessKey="O",
            OnClientClick="btOkClick();return false;",
           
        };
        /// <summary>
        /// Enums fetched on first load. The field lives on the page instance, so it is only filled
        /// within that request and not across postbacks.
        /// </summary>
        private Ufida.T.EAP.Domains.EnumObj[] elst;

        /// <summary>
        /// Defaults to Position and is replaced by the trimmed EnumName query value when one is
        /// given.
        /// </summary>
        public string strEnumName = "Position";

        /// <summary>
        /// Static, so one service object is obtained when the type is first used and is shared by
        /// every request to this page.
        /// </summary>
        public static Ufida.T.EAP.Interface.IEnumService myEnumService = (Ufida.T.EAP.Interface.IEnumService)Ufida.T.EAP.Aop.ServiceFactory.getService();

        protected override void Page_PreLoad()
        {
            // Controls are added here in PreLoad, before Page_Load sets their properties.
            AddControls(DropDownComboList);
            LabTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8027");
            AddControls(LabTitle);
            AddControls(RefComboBox1);
            btnSave.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSave);
            
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Unlike the two below, this Id is written as Resources.Voucher.Voucher8027, the same
            // key that LabTitle shows.
            context
                .AddResults(new ReplaceTextResult()
                {
                    Id = "Resources.Voucher.Voucher8027",
                    Text = GetGlobalResourceObject("Voucher", "Voucher8027")
                });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",
                Text = GetGlobalResourceObject("Common", "CommonCancel_Tip")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",
                Text = GetGlobalResourceObject("Common", "CommonCancel")
            });          
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs on every request, postback or not, registering this page's type through the
            // AjaxPro Utility_RWS helper.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
            // An Expires of -1, an absolute expiry one day in the past and no-cache together keep
            // the browser from reusing a cached copy, so each visit asks for the enum list again.
            this.Response.Expires = -1;
            this.Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            this.Response.CacheControl = "no-cache";

            #region Comboxt屬性
            // The combo acts as a closed list: it does no auto load, filtering, adding or typing,
            // and only offers the EnumItems set below.
            RefComboBox1.EnumName = "dto";
            RefComboBox1.AutoLoadData = false;
            RefComboBox1.AutoHover = true;
            RefComboBox1.AutoFilter = false;
            RefComboBox1.ShowComboButton = true;
            RefComboBox1.ShowRefButton = false;
            RefComboBox1.ReadOnly = false;
            RefComboBox1.AllowAdd = false;
            RefComboBox1.AllowInput = false;
            RefComboBox1.Enabled = true;
            RefComboBox1.Width = new Unit("240px");
            RefComboBox1.DropDownStyle = EnumDropDownStyle.DropDownList;

            // Links the combo to the DropDownComboList panel by its ID. Both are 240 px wide.
            RefComboBox1.DropDownPanelID = "DropDownComboList";
            DropDownComboList.DropDownWidth = 240;

            #endregion
            // A missing or empty EnumName keeps the Position default. A value such as " Dept "
            // becomes "Dept".
            if (Request.QueryString["EnumName"] != null && Request.QueryString["EnumName"] != "")
            {
                try
                {
                    strEnumName = Request.QueryString["EnumName"].Trim();
                }
                catch (Exception ex)
                {
                    // The exception goes to whichever handler the factory picks for it, which
                    // handles it against this page.
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
                }

            }


            // On postback the combo items and theme script are not rebuilt here.
            if (!IsPostBack)
            {
                elst = myEnumService.getShowEnums();
                Ufida.T.EAP.Domains.EnumObj objListForm = new Ufida.T.EAP.Domains.EnumObj();

                // The null check in the loop condition turns a null result into an empty list
                // rather than an exception.
                for (int i = 0; elst != null && i < elst.Length; i++)
                {
                    Ufida.T.EAP.Domains.EnumItem enumitem = new Ufida.T.EAP.Domains.EnumItem();
                    // The enum's Title becomes the item's display Name, the enum's Name becomes
                    // its Code, and Id is copied unchanged.
                    enumitem.Name = elst[i].Title;
                    enumitem.Code = elst[i].Name;
                    enumitem.Id = elst[i].Id;

                    objListForm.Items.Add(enumitem);
                }

                // Items are assigned once, after the loop has collected them all.
                RefComboBox1.EnumItems = objListForm.Items;

                RegisterScript();
            }
        }

        /// <summary>
        /// Emits a script block that declares a global ThemeName variable. For example, theme Blue
        /// gives var ThemeName='Blue';.
        /// </summary>
        private void RegisterScript()
        {

            string strScript = "<script language='javascript'> ";

            //1.Theme

            strScript += "var ThemeName='" + this.ThemeName + "';";


            strScript += "</script>";

            // Checks the key ThemeName before registering the block.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("ThemeName"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ThemeName", strScript);
            }
        }


    }
}
