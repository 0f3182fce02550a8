/*
 * Serves a dual-list page for choosing which values of a free-item enumeration an inventory item
 * may use. The left list holds available values and the right list the chosen ones, both loaded
 * from the inventory service using the "id" and "idInventory" query-string values. Page_Load sets
 * the captions and, on first load, ListBox_DataBind fills the lists and appends JavaScript array
 * assignments to InnerHtml, which Page_LoadComplete writes into the page. Client script then calls
 * the AjaxMethod members: Validate checks a proposed selection, Button1_Click saves it from two
 * hidden form fields and rebinds, and the enum-add handlers return a script that calls the client
 * ClickEnumAdd function.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebController;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    [AjaxNamespace("FreeitemsEnum")]
    public partial class FreeitemsEnum : PageAspx
    {
        /// <summary>
        /// Holds the values still available; multiple selection lets several items be moved at
        /// once.
        /// </summary>
        readonly ListBox ListBox_left = new ListBox()
        {
            ID = "ListBox_left",
            SelectionMode = ListSelectionMode.Multiple,
            MustRenderHtml = true
        };
        
        /// <summary>
        /// Holds the values already chosen for the inventory item, filled from GetFreeEnumGotten.
        /// </summary>
        readonly ListBox ListBox_right = new ListBox()
        {
            ID = "ListBox_right",
            SelectionMode = ListSelectionMode.Multiple,
            MustRenderHtml = true
        };

        
        /// <summary>
        /// Runs the client collectData() function; its caption is set from resources in Page_Load.
        /// </summary>
        readonly Button Button1 = new Button()
        {
            ID = "Button1",
            OnClientClick = "collectData()",
            Width = Unit.Pixel(50)
        };

        readonly Button Button2 = new Button()
        {
            ID = "Button2",
            OnClientClick = "return ClickCancel();",
            Width = Unit.Pixel(50)
        };

        readonly Button Button0 = new Button()
        {
            ID = "Button0",
            OnClientClick = "return ClickEnumAdd();",
            Width = Unit.Pixel(80)
        };

        /// <summary>
        /// Default text, replaced in Page_Load by the resource text and sent both to the
        /// "filterAlert" element and into the InnerHtml script.
        /// </summary>
        public string filterAlert = "输入新值按Enter过滤...";
        /// <summary>
        /// Script text rebuilt on each request: Page_Load resets it to a filterAlert assignment and
        /// ListBox_DataBind appends the list arrays.
        /// </summary>
        public string InnerHtml = "";
        #region CheckControl
        /// <summary>
        /// Adds the five controls with inline sizes; the three buttons are absolutely positioned by
        /// their left and right offsets.
        /// </summary>
        protected override void Page_PreLoad()
        {
            ListBox_left.AddStyle("margin-left: 5px; margin-top: 0px; padding-left: 5px;width:180px; height:400px;");
            this.AddControls(ListBox_left);

            ListBox_right.AddStyle("margin-right: 5px; margin-top: 0px; margin-bottom: 0px; display: block;width:180px;height:400px;");
            this.AddControls(ListBox_right);

            Button1.AddStyle("margin-top: 2px; position: absolute; right: 110px");
            this.AddControls(Button1);

            Button2.AddStyle("margin-top: 2px; position: absolute; right: 50px;");
            this.AddControls(Button2);

            Button0.AddStyle("margin-top: 2px; position: absolute; left: 105px");
            this.AddControls(Button0);
        }

        /// <summary>
        /// Each result pairs an element id with text; filterAlert and InnerHtml carry values
        /// computed in Page_Load and ListBox_DataBind, so those must have run before this point.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "AA_FreeItemsEnum_Title",
                Text = GetGlobalResourceObject("AA", "AA_FreeItemsEnum_Title"),
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "AA_FreeItem_Tip1",
                Text = GetGlobalResourceObject("AA", "AA_FreeItem_Tip1")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "AA_FreeItem_Tip2",
                Text = GetGlobalResourceObject("AA", "AA_FreeItem_Tip2")
            });
            context.AddResults(new ReplaceTextResult()
            {
                 Id="filterAlert",
                 Text=filterAlert
            });

            context.AddResults(new ReplaceTextResult()
            {
                Id = "InnerHtml",
               
                Text = InnerHtml
            });

            base.Page_LoadComplete(context);
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Caching is switched off several ways at once (past expiry dates, zero Expires,
            // no-cache, no-store) so the lists are fetched fresh on each visit.
            Response.Buffer = true;//缓存
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);//已除缓存
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));//缓存的日期
            Response.Expires = 0;//缓存的时间，以秒为单位。
            Response.CacheControl = "no-cache";//废除缓存
            Response.Cache.SetNoStore();

            // Registration is what makes the AjaxMethod members below callable from client script.
            AjaxHelper.Register();//注册Ajax
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(FreeitemsEnum));//用来注册AjaxPro的JS对象  

            // ToString on a missing resource entry would throw a NullReferenceException.
            Button1.Text = GetGlobalResourceObject("AA", "AA_ReplacePartner_Confirm").ToString();
            Button2.Text = GetGlobalResourceObject("AA", "AA_ReplacePartner_Cancel").ToString();
            Button0.Text = GetGlobalResourceObject("AA", "AA_EnumAdd").ToString();
            filterAlert = GetGlobalResourceObject("AA", "AA_SelectFreeItem_FilterAlert").ToString();
            // With filter text F this yields "  filterAlert='F'; ", to which the list arrays are
            // appended.
            InnerHtml = "  filterAlert='"+filterAlert+"'; ";
            // Only the first load binds; after a save, Button1_Click does the rebinding itself.
            if (!IsPostBack)
            {
                ListBox_DataBind();
            }
            BasePage basePage = new BasePage();
            basePage.RegCtlCss(this);
        }
        [AjaxMethod]
        /// <summary>
        /// 初始化列表控件
        /// </summary>
        public void ListBox_DataBind()
        {
            // Templates whose {0} receives the comma-separated object literals built below.
            string LeftArray = " LeftArray = [{0}];";
            string RightArray = " RightArray = [{0}];";

            StringBuilder LeftString = new StringBuilder();
            StringBuilder RightString = new StringBuilder();

            // The enumeration name is the prefix plus the query id, e.g. id 2 gives
            // "enumfreeitem2".
            string idEnum = "enumfreeitem" + Request.QueryString["id"];
            string idInventory = Request.QueryString["idInventory"];
            IInventoryService InventoryService =  ServiceFactory.getService() as IInventoryService;
            //绑定左边列表
            foreach (FreeItemsAvailableDTO itemleft in InventoryService.GetFreeEnumAvail(idEnum, idInventory))
            {
                ListItem listItem = new ListItem(itemleft.Name, itemleft.IdEnumitem.ToString());
                listItem.Attributes.Add("title", itemleft.Name);
                ListBox_left.Items.Add(listItem);
                // Backslashes are escaped first so the backslashes added for quotes are not
                // doubled; a name O'Neil with id 7 becomes {'text':'O\'Neil','value':'7'}, and
                // line breaks are dropped.
                LeftString.Append("{'text':'" + itemleft.Name.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\\'").Replace("\n", string.Empty).Replace("\r", string.Empty) + "','value':'" + itemleft.IdEnumitem + "'},");
            }

            if (LeftString.Length > 0)
            {
                // Drops the trailing comma; with no items the array stays empty, giving "[]".
                LeftString.Remove(LeftString.Length - 1, 1);
            }

            //绑定右边列表
            foreach (FreeItemsAvailableDTO itemlight in InventoryService.GetFreeEnumGotten(idEnum, idInventory))
            {
                ListItem listItem2 = new ListItem(itemlight.Name, itemlight.IdEnumitem.ToString());
                listItem2.Attributes.Add("title", itemlight.Name);
                ListBox_right.Items.Add(listItem2);

                // Builds the same object format as the left list for each chosen value.
                RightString.Append("{'text':'" + itemlight.Name.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\\'") + "','value':'" + itemlight.IdEnumitem + "'},");
            }

            if (RightString.Length > 0)
            {
                RightString.Remove(RightString.Length - 1, 1);
            }

            LeftArray = string.Format(LeftArray, LeftString.ToString());
            RightArray = string.Format(RightArray, RightString);
            // Each call appends, so a second call in the same request adds a second pair of
            // assignments after the first.
            InnerHtml = InnerHtml + LeftArray + RightArray;
        }

       

        [AjaxMethod]
        public string Validate(string inventoryID, string idenumfreeitem, string hiddenFielvalue1)
        {
            // Uses the same prefix as ListBox_DataBind, but the id here comes from the caller.
            string idEnumfreeitem = "enumfreeitem" + idenumfreeitem;
            string idinventory = inventoryID;
            IInventoryService Inventoryservice = ServiceFactory.getService() as IInventoryService;
            string HiddenFielvalue1 = hiddenFielvalue1;
            // The check runs only when an inventory id is given and IsUsedByDst reports it as
            // used; otherwise null is returned, meaning nothing blocks the change.
            if (!string.IsNullOrEmpty(idinventory) && Inventoryservice.IsUsedByDst(idinventory, null))
            {
                List<EnumItem> exsitEmums = new List<EnumItem>();
                EnumItem[] enumValuesByName = (ServiceFactory.getService() as IEnumService).getEnumValuesByName(idEnumfreeitem, false);
                // The hidden value is read as comma-separated ids each wrapped in single quotes,
                // e.g. "'12','15'"; an enum value with Id 12 matches "'12'", while an unquoted id
                // never matches.
                string[] enumId = HiddenFielvalue1.Split(',');
                for (int i = 0; i < enumValuesByName.Length; i++)
                {
                    for (int j = 0; j < enumId.Length; j++)
                    {
                        if ("'" + enumValuesByName[i].Id + "'" == enumId[j])
                        {
                            exsitEmums.Add(enumValuesByName[i]);
                        }
                    }
                }

                // Strips the first four characters, e.g. "enumfreeitem3" becomes "freeitem3", the
                // key passed to the usage lookup.
                string enumItemSelected = idEnumfreeitem.Substring(4, idEnumfreeitem.Length - 4);

                List<string> oldUsedEnum = Inventoryservice.GetUsedFreeItemInDstByInventoryID(idinventory, enumItemSelected);

                List<string> inConsistentEnum = new List<string>();
                // Matching is by name, not id: if the used names are Red and Blue and only Red is
                // among the selected values, Blue is collected.
                foreach (var item in oldUsedEnum)
                {
                    bool exsitFlag = false;
                    foreach (var item2 in exsitEmums)
                    {
                        if (item2.Name == item)
                        {
                            exsitFlag = true;
                        }
                    }
                    if (!exsitFlag)
                    {
                        inConsistentEnum.Add(item);
                    }

                }
                // A non-null result is a message listing the conflicting names joined by commas;
                // null tells the caller the selection is acceptable.
                if (inConsistentEnum.Count > 0)
                {
                    var tip = "已被‘电商商品’档案引用的存货自由项，不能从‘已选值’中去掉，请重新选择，或者删除对应电商商品或者不控制取值范围!以下自由项：";
                    return tip + string.Join(",", inConsistentEnum);
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        [AjaxMethod]
        public bool IsHasAuth(string menuCode, string privilegeName)
        {
            // Checks the privilege for the user id of the current login.
            return (ServiceFactory.getService() as IHoldFunctionAuthService).IsHasAuth(Ufida.T.BAP.Base.Util.LoginInfoHelper.GetUserID(), menuCode, privilegeName);
        }


        /// <summary>
        /// 从左向右操作
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public PageLoadContext Button1_Click()
        {
            // Page_Load binds only when IsPostBack is false, so setting it here keeps that initial
            // bind from running alongside the rebind below if Page_Load runs in this request.
            this.IsPostBack = true;
            return ProcessPostData(context => Button1_Click(context));
        }
        public PageLoadContext Button1_Click(PageLoadContext context)
        {
            // Code "0" marks success; on an exception the handler runs first, then Code becomes
            // "999" and Message carries the exception text.
            context.Code = "0";
            context.Data = Page.ClientScript.Scripts;
            try
            {
                string idEnum = "enumfreeitem" + Request.QueryString["id"];
                string idInventory = Request.QueryString["idInventory"];
                // HiddenField1 carries the selected ids and HiddenField2 the unselected ones; a
                // missing field is passed to the service as an empty string.
                string selectFreeItemId = Request.Form["HiddenField1"];
                string unSelectFreeItemId = Request.Form["HiddenField2"];
                string selectFreeItemValue = String.IsNullOrEmpty(selectFreeItemId) ? "" : selectFreeItemId;
                string unSelectFreeItemValue = String.IsNullOrEmpty(unSelectFreeItemId) ? "" : unSelectFreeItemId;
                IInventoryService InventoryService = ServiceFactory.getService() as IInventoryService;
                InventoryService.SetFreeItemsAvailable(selectFreeItemValue, unSelectFreeItemValue, idEnum, idInventory);

                // Clearing first keeps the rebind from duplicating items, so the lists show the
                // state just saved before the SaveSuccess script is registered.
                ListBox_left.Items.Clear();
                ListBox_right.Items.Clear();
                ListBox_DataBind();
                ClientScript.RegisterStartupScript(this.GetType(), "aaa", "SaveSuccess()", true);

            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }

        [AjaxMethod]
        public PageLoadContext OnClickEnumAdd()
        {
            // Produces the same result as Button0_Click.
            return ProcessPostData(context => OnClickEnumAdd(context));
        }
        public PageLoadContext OnClickEnumAdd(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = Page.ClientScript.Scripts;
            try
            {
                string idEnum = "enumfreeitem";
                // A missing "id" makes ToString throw, which the catch turns into Code "999"; the
                // id is JavaScript-encoded before being placed inside the quoted script argument.
                idEnum += Request.QueryString["id"].ToString();
                //跳转到自定义枚举页面
                ClientScript.RegisterStartupScript(this.GetType(), "aaa", "ClickEnumAdd('" + HttpUtility.JavaScriptStringEncode(idEnum) + "');", true);
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }

        [AjaxMethod]
        public PageLoadContext Button0_Click()
        {
            // Delegates to the overload below, which registers the same ClickEnumAdd script as
            // OnClickEnumAdd.
            return ProcessPostData(context => Button0_Click(context));
        }
        public PageLoadContext Button0_Click(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = Page.ClientScript.Scripts;
            try
            {
                string idEnum = "enumfreeitem";
                // As in OnClickEnumAdd, a missing "id" throws here and ends with Code "999".
                idEnum += Request.QueryString["id"].ToString();
                //跳转到自定义枚举页面
                ClientScript.RegisterStartupScript(this.GetType(), "aaa", "ClickEnumAdd('" + HttpUtility.JavaScriptStringEncode(idEnum) + "');", true);
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }
    }
}
