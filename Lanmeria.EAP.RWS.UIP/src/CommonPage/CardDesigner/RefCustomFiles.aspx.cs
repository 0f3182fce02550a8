/*
 * Lets the user pick a user-defined article and then one of its columns, producing combo items
 * whose Code carries a JSON description of the choice. On the first request Page_Load reads
 * VoucherName and CurrentArticleId from the query string, loads voucher info when a name is given,
 * and fills rcbBaseFiles from IUDAD.FindListForReference. Column lists come from
 * IUDAC.FindListForReference through the same filter in two places: rcbBasePropsBind fills
 * rcbBaseProps on the server, while GetRcbBasePropsItems returns the items through AjaxPro. Both
 * filters keep only IsDisplayInSet columns and admit types other than string, date and reference
 * types only when no voucher name is present.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using System.Web;
using System.Web.UI;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.UIP.App_Code;


using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.SystemObject;


using Ufida.T.AA.DTO.UserDefineArticle;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.Login.DTO;
using Ufida.T.SM.Module.Interface;
using Ufida.T.EAP.Domains;
using Smart.Web.Framework.UIEntity;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    [AjaxPro.AjaxNamespace("RefCustomFiles")]
    public partial class RefCustomFiles : BasePage
    {
        #region 
        /// <summary>
        /// Shared drop-down panel; both combo boxes point at it through DropDownPanelID, and
        /// Page_PreLoad adds it before them.
        /// </summary>
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1" ,
            ShowAddButton = false};
        private readonly Label LabTitle = new Label { ID = "LabTitle" };
        /// <summary>
        /// OnRefChanged names a client-side function to run when the selection changes; EnumName
        /// and AllowEdit are set later, in Page_Load.
        /// </summary>
        private readonly RefComboBox rcbBaseFiles = new RefComboBox
        {
            ID = "rcbBaseFiles",
            Width = new Unit("200px"),
            OnRefChanged = "rcbBaseFiles_SelectedIndexChanged()",
            DropDownPanelID="DropDownComboList1"
        };
        private readonly Label LabPropTitle = new Label { ID = "LabPropTitle" };
        private readonly RefComboBox rcbBaseProps = new RefComboBox
        {
            ID = "rcbBaseProps",
            Width = new Unit("200px"),
            DropDownPanelID = "DropDownComboList1"
        };
        /// <summary>
        /// The trailing return false in the client handler stops the button's own submit after
        /// btOkClick runs.
        /// </summary>
        private readonly Button Button1 = new Button { CssClass = "btn_normal big", ID = "Button1", OnClientClick = "btOkClick();return false;" };
        private readonly Button Button2 = new Button { CssClass = "btn_normal big", ID = "Button2", OnClientClick = "btCancelClick();" };
        #endregion

        /// <summary>
        /// Services are resolved from ServiceFactory once for each page instance, when the field
        /// initializers run.
        /// </summary>
        public IVoucherService vouService = ServiceFactory.getService<IVoucherService>();
        public IDTODictService dtoDictService = ServiceFactory.getService<IDTODictService>();

        public IUserDefineArticleDictService IUDAD = ServiceFactory.getService<IUserDefineArticleDictService>();
        public IUserDefineArticleColumnService IUDAC = ServiceFactory.getService<IUserDefineArticleColumnService>();

        /// <summary>
        /// Both strings stay empty unless the query string supplies a value; an empty
        /// strVoucherName skips getVoucherInfo and lets rcbBasePropsBind admit every column type.
        /// </summary>
        public string strVoucherName = string.Empty;
        public string currentArticleId = string.Empty;
        public VoucherInfo voucherInfo;

        /// <summary>
        /// Labels and buttons get their localized text before being added, and the controls are
        /// added in page order.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(DropDownComboList1);
            LabTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8151");
            AddControls(LabTitle);
            AddControls(rcbBaseFiles);
            LabPropTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8152");
            AddControls(LabPropTitle);
            AddControls(rcbBaseProps);
            Button1.Text = GetGlobalResourceObject("Common", "CommonOK");
            AddControls(Button1);
            Button2.Text = GetGlobalResourceObject("Common", "CommonCancel");
            AddControls(Button2);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Replaces the placeholder with this Id in the rendered output with the localized
            // Voucher text, before the base class finishes the load.
            context.AddResults(
            new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
            {
                Id = "Resources.Voucher.Voucher8153",
                Text = GetGlobalResourceObject("Voucher", "Voucher8153")
            }
            );
             

            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this type with AjaxPro so that the client can call the [AjaxMethod]
            // GetRcbBasePropsItems.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(GetType());

            // An absolute expiry in the past, Expires -1 and no-cache together make the browser
            // fetch the page again on every visit instead of using a cached copy.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            Response.Expires = -1;
            Response.CacheControl = "no-cache";

            // Only a non-empty value is taken, and it is trimmed, so "?VoucherName= X " gives "X";
            // a value made only of spaces trims to empty and then skips the voucher lookup.
            if (Request.QueryString["VoucherName"] != null
                            && Request.QueryString["VoucherName"] != string.Empty)
            {
                try
                {
                    strVoucherName = Request.QueryString["VoucherName"].Trim();
                }
                catch
                {
                }
            }
            if (!string.IsNullOrEmpty(strVoucherName))
            {
                voucherInfo = vouService.getVoucherInfo(strVoucherName);
            }
            // currentArticleId is compared against each article ID in rcbBaseFilesBind so that the
            // article being edited does not appear in its own list.
            if (Request.QueryString["CurrentArticleId"] != null && Request.QueryString["CurrentArticleId"] != string.Empty)
            {
                try
                {
                    currentArticleId = Request.QueryString["CurrentArticleId"].Trim();
                }
                catch
                {
                }
            }

            // Binding runs only on the first request, because rebinding would reset the selection
            // to the first article.
            if (!this.IsPostBack)
            {
                rcbBaseFilesBind();
            }

            // These settings run on every request, postbacks included, since they sit outside the
            // first-request branch.
            rcbBaseProps.EnumName = "rcbBaseProps";
            rcbBaseFiles.EnumName = "rcbBaseFiles";
            rcbBaseFiles.AllowEdit = false;
            rcbBaseProps.AllowEdit = false;

            RegisterScript();
        }


        /// <summary>
        /// Empty DtoName returns null, while a DtoName with no qualifying columns returns an empty
        /// array. The strVoucherName parameter, not the field, decides whether the wider set of
        /// column types is allowed, and rcbBaseFilesText becomes the prefix of each Title; for
        /// example "Goods" and a column titled "Spec" give "Goods.Spec".
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public EnumItem[] GetRcbBasePropsItems(string DtoName, string strVoucherName, string rcbBaseFilesText)
        {
            if (DtoName == string.Empty)
            {
                return null;
            }

            List<EnumItem> enumItems = new List<EnumItem>();
            foreach (UserDefineArticleColumnDTO prop in IUDAC.FindListForReference(DtoName))
            {
                // Columns not flagged IsDisplayInSet are skipped whatever their type.
                if (prop.IsDisplayInSet)
                {
                    // String, date and the three reference types are always offered; every other
                    // type is offered only when strVoucherName is empty.
                    if (prop.FieldType == FieldType.tString || prop.FieldType == FieldType.tDateTime 
                        || prop.FieldType == FieldType.tRefString
                        || prop.FieldType == FieldType.tRefInt || prop.FieldType == FieldType.tRefDecimal)
                    {
                        EnumItem item = new EnumItem();
                        item.Name = prop.Title;
                        item.Id = prop.ID.ToString();
                        ItemAttributes itemAtt = new ItemAttributes();
                        itemAtt.IdToProperty = prop.Name;
                        itemAtt.DtoName = DtoName;
                        itemAtt.IdToDto = prop.ArticleDictId.ToString();
                        itemAtt.Title = rcbBaseFilesText + "." + prop.Title;
                        // Code holds the serialized ItemAttributes, so the client gets the DTO
                        // name, column name and dictionary id along with the display name.
                        item.Code = ItemAttributesToJson(itemAtt);
                        enumItems.Add(item);
                    }
                    else
                    {
                        //基础档案的基本信息 和 单据没有参照自己的
                        if (string.IsNullOrEmpty(strVoucherName))
                        {
                            EnumItem item = new EnumItem();
                            item.Name = prop.Title;
                            item.Id = prop.ID.ToString();
                            ItemAttributes itemAtt = new ItemAttributes();
                            itemAtt.IdToProperty = prop.Name;
                            itemAtt.DtoName = DtoName;
                            itemAtt.IdToDto = prop.ArticleDictId.ToString();
                            itemAtt.Title = rcbBaseFilesText + "." + prop.Title;
                            item.Code = ItemAttributesToJson(itemAtt);
                          
                            enumItems.Add(item);
                        }
                        
                    }
                }
            }
            return enumItems.ToArray();
        }

        /// <summary>
        /// Mirrors GetRcbBasePropsItems but writes straight into rcbBaseProps, takes the Title
        /// prefix from rcbBaseFiles.Text and uses the strVoucherName field. An empty DtoName
        /// returns before EnumItems is replaced, so the old list stays in place.
        /// </summary>
        private void rcbBasePropsBind(string DtoName)
        {
            if (DtoName == string.Empty)
            {
                return;
            }

            rcbBaseProps.EnumItems = new List<EnumItem>();
            foreach (UserDefineArticleColumnDTO prop in IUDAC.FindListForReference(DtoName))
            {
                if (prop.IsDisplayInSet)
                {
                    if (prop.FieldType == FieldType.tString || prop.FieldType == FieldType.tDateTime 
                        || prop.FieldType == FieldType.tRefString
                        || prop.FieldType == FieldType.tRefInt || prop.FieldType == FieldType.tRefDecimal)
                    {
                        EnumItem item = new EnumItem();
                        item.Name = prop.Title;
                        item.Id = prop.ID.ToString();
                        ItemAttributes itemAtt = new ItemAttributes();
                        itemAtt.IdToProperty = prop.Name;
                        itemAtt.DtoName = DtoName;
                        itemAtt.IdToDto = prop.ArticleDictId.ToString();
                        itemAtt.Title = rcbBaseFiles.Text + "." + prop.Title;
                        item.Code = ItemAttributesToJson(itemAtt);
                        // The first qualifying column becomes the selected Code, Value and Text;
                        // if none qualifies, the list ends up empty and the selection is left as
                        // it was.
                        if (rcbBaseProps.EnumItems.Count == 0)
                        {
                            rcbBaseProps.Code = item.Code;
                            rcbBaseProps.Value = item.Id;
                            rcbBaseProps.Text = item.Name;
                        }
                        rcbBaseProps.EnumItems.Add(item);
                    }
                    else
                    {
                        //基础档案的基本信息 和 单据没有参照自己的
                        if (string.IsNullOrEmpty(strVoucherName))
                        {
                            EnumItem item = new EnumItem();
                            item.Name = prop.Title;
                            item.Id = prop.ID.ToString();
                            ItemAttributes itemAtt = new ItemAttributes();
                            itemAtt.IdToProperty = prop.Name;
                            itemAtt.DtoName = DtoName;
                            itemAtt.IdToDto = prop.ArticleDictId.ToString();
                            itemAtt.Title = rcbBaseFiles.Text + "." + prop.Title;
                            item.Code = ItemAttributesToJson(itemAtt);
                            if (rcbBaseProps.EnumItems.Count == 0)
                            {
                                rcbBaseProps.Code = item.Code;
                                rcbBaseProps.Value = item.Id;
                                rcbBaseProps.Text = item.Name;
                            }
                            rcbBaseProps.EnumItems.Add(item);
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Lists every article from IUDAD.FindListForReference except the one whose ID, as a
        /// string, equals currentArticleId, and selects the first article added. IdToProperty holds
        /// the literal text "IdToProperty" and Title is never set on these items.
        /// </summary>
        private void rcbBaseFilesBind()
        {
            rcbBaseFiles.EnumItems = new List<EnumItem>();
            foreach (UserDefineArticleDictDTO dtoDict in IUDAD.FindListForReference())
            {
                if (currentArticleId == dtoDict.ID.ToString())
                {
                    continue;
                }
                EnumItem item = new EnumItem();
                item.Name = dtoDict.Title;
                item.Id = dtoDict.ID.ToString();
                ItemAttributes itemAtt = new ItemAttributes();
                itemAtt.IdToProperty = "IdToProperty";
                itemAtt.DtoName = dtoDict.Name;
                itemAtt.IdToDto = dtoDict.ID.ToString();
                item.Code = ItemAttributesToJson(itemAtt);
                // The count is checked before Add, so only the first item kept sets Value, Text
                // and Code; a skipped current article does not count.
                if (rcbBaseFiles.EnumItems.Count == 0)
                {
                    rcbBaseFiles.Value = item.Id;
                    rcbBaseFiles.Text = item.Name;
                    rcbBaseFiles.Code = item.Code;
                }
                rcbBaseFiles.EnumItems.Add(item);
            }
        }

        /// <summary>
        /// Emits a script block declaring a global ThemeName variable holding the page's theme
        /// name, registered under the key "ThemeName" so repeated calls on the same request add it
        /// once.
        /// </summary>
        private void RegisterScript()
        {
            string script = "<script language='javascript'> ";
            script += "var ThemeName='" + ThemeName + "';";

            script += "</script>";
            if (!Page.ClientScript.IsClientScriptBlockRegistered("ThemeName"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ThemeName", script);
            }
        }

        /// <summary>
        /// Uses AjaxPro's JavaScriptSerializer, so property names in the JSON match the
        /// ItemAttributes properties.
        /// </summary>
        private string ItemAttributesToJson(ItemAttributes itemAttribute)
        {
            return AjaxPro.JavaScriptSerializer.Serialize(itemAttribute);
        }

        /// <summary>
        /// Plain data holder serialized into each item's Code: Title is the "file.column" label,
        /// DtoName the article name, IdToProperty the column name and IdToDto the article
        /// dictionary ID.
        /// </summary>
        private class ItemAttributes
        {
            string title;

            public string Title
            {
                get { return title; }
                set { title = value; }
            }
            string dtoName;

            public string DtoName
            {
                get { return dtoName; }
                set { dtoName = value; }
            }
            string idToProperty;

            public string IdToProperty
            {
                get { return idToProperty; }
                set { idToProperty = value; }
            }
            string idToDto;

            public string IdToDto
            {
                get { return idToDto; }
                set { idToDto = value; }
            }

        }
    }
}
