/*
 * Drives a dialog that copies inventory locations from a source node, either a warehouse or a
 * location, into a target node. Both nodes come from two reference boxes whose values take the
 * form "Type:ID". On the first request, Page_Load fills both boxes with the location named by the
 * ID query value. The AJAX method btnOK_Click runs BtnOK_Click inside ProcessPostData. That method
 * splits the values and runs a chain of checks, among them Check and GetEndNodeClassess, which
 * guard against copying a node into itself or a descendant; it then calls the location service's
 * Copy and turns the result string into a success call or an alert. Each outcome is reported by
 * registering a client startup script under the key "eee", and the returned context carries code 0
 * or 999.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.Business.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.WebController;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Drawing;
using Lanmeria.EAP.TSystem;
using Lanmeria.EAP.TSystem.Json;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    /// <summary>
    /// The controls are created as fields and attached to the page in Page_PreLoad; InitTheme and
    /// the skin cell styles in Page_Load both read the session "Skin" value, and InitTheme may also
    /// write it.
    /// </summary>
    public class InvLocationCopy : PageAspx
    {
        /// <summary>
        /// Both services are resolved from ServiceFactory when the page object is constructed; the
        /// as casts yield null instead of throwing if the returned object does not implement the
        /// interface.
        /// </summary>
        private IInvLocationService invLocationService = Ufida.T.EAP.Aop.ServiceFactory.getService(typeof(Ufida.T.AA.Interface.IInvLocationService)) as Ufida.T.AA.Interface.IInvLocationService;
        private IWarehouseService warehouseService = Ufida.T.EAP.Aop.ServiceFactory.getService(typeof(Ufida.T.AA.Interface.IWarehouseService)) as Ufida.T.AA.Interface.IWarehouseService;

        /// <summary>
        /// The source picker lists entries from the InvLocationDTOCopy source, limited to
        /// warehouses with HasPosition = 1; BtnOK_Click reads its Value as "Type:ID".
        /// </summary>
        private readonly RefTextBox refTxtBoxSrc = new RefTextBox { ID = "refTxtBoxSrc", Width = new Unit("189px"), RefPage = "", RefDataSource = "InvLocationDTOCopy", RefObject = "InvLocationDTO", RefWhere = " WarehouseDTO.HasPosition = 1" + " :", RefCategoryTreeVisible = true };
        /// <summary>
        /// The target picker uses the same source but also excludes disabled warehouses; disabled
        /// target locations are rejected separately in BtnOK_Click.
        /// </summary>
        private readonly RefTextBox refTxtBoxTarget = new RefTextBox { ID = "refTxtBoxTarget", Width = new Unit("189px"), RefPage = "", RefDataSource = "InvLocationDTOCopy", RefObject = "InvLocationDTO", RefWhere = " WarehouseDTO.HasPosition = 1 and WarehouseDTO.Disabled = 0" + " :", RefCategoryTreeVisible = true };
        private readonly Button btnOK = new Button { ID = "btnOK", Width = new Unit("60px"), AccessKey = "o", CssClass = "btn_normal" };
        private readonly Button btnCancel = new Button { ID = "btnCancel", Width = new Unit("60px"), AccessKey = "c", OnClientClick = "return window.close();", CssClass = "btn_normal" };
        /// <summary>
        /// These three cells carry the save-bar background images that Page_Load chooses per skin.
        /// </summary>
        private readonly HtmlTableCell left = new HtmlTableCell { ID = "left" };
        private readonly HtmlTableCell middle = new HtmlTableCell { ID = "middle" };
        private readonly HtmlTableCell right = new HtmlTableCell { ID = "right" };

        protected string pSkinPath = "Ufida";
        string themeName = "Ufida";
        private string Skin;
        #region Page_Prel
        /// <summary>
        /// Attaches every field control to the page so that Page_Load can then set their
        /// attributes, styles and values.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(
                refTxtBoxSrc,
                refTxtBoxTarget,
                btnOK,
                btnCancel,
                left,
                middle,
                right);
        }

        /// <summary>
        /// Adds two text replacements whose element IDs match their keys in the AA resource set,
        /// then lets the base class finish.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(
                             new ReplaceTextResult()
                             {
                                 Id = "ClientTip_InvLocationCopy_009",
                                 Text = this.GetGlobalResourceObject("AA", "ClientTip_InvLocationCopy_009")
                             });
            context.AddResults(
                             new ReplaceTextResult()
                             {
                                 Id = "ClientTip_InvLocationCopy_010",
                                 Text = this.GetGlobalResourceObject("AA", "ClientTip_InvLocationCopy_010")
                             });
            base.Page_LoadComplete(context);
        }

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // InitTheme runs first because it may write the session "Skin" value that the
                // style choice below reads.
                InitTheme();
                // Registers the page with AjaxPro so the [AjaxMethod] btnOK_Click can be called
                // from the client.
                AjaxHelper.Register(this);
                this.refTxtBoxSrc.Attributes["refPopOnlyDisplayEndNode"] = "false";
                this.refTxtBoxTarget.Attributes["refPopOnlyDisplayEndNode"] = "false";
                this.refTxtBoxSrc.AddExtendAttribute("NotGetObject", true);
                this.refTxtBoxTarget.AddExtendAttribute("NotGetObject", true);
                intToolTip();

                // 设置背景样式,在不同皮肤显示不同的保存条样式
                Skin = TPContext.Current.Session["Skin"] is string ? TPContext.Current.Session["Skin"].ToString() : "ufida";
                // Only the exact value "Green" picks the green images; anything else, including
                // the lowercase "ufida" default, uses the Ufida images.
                if (Skin == "Green")
                {
                    this.left.Style.Value = "background-image:url(../UFControls/Green/Voucher/save-layer-left.gif);width:1%;background-repeat:no-repeat;";
                    this.middle.Style.Value = "background-image:url(../UFControls/Green/Voucher/save-layer-middle.gif); width:96%; text-align:right;background-repeat:repeat-x;";
                    this.right.Style.Value = "background-image:url(../UFControls/Green/Voucher/save-layer-right.gif);width:3%; background-repeat:no-repeat;";
                }
                else
                {
                    this.left.Style.Value = "background-image:url(../UFControls/Ufida/Voucher/save-layer-left.gif);width:1%;background-repeat:no-repeat;";
                    this.middle.Style.Value = "background-image:url(../UFControls/Ufida/Voucher/save-layer-middle.gif); width:96%; text-align:right;background-repeat:repeat-x;";
                    this.right.Style.Value = "background-image:url(../UFControls/Ufida/Voucher/save-layer-right.gif);width:3%; background-repeat:no-repeat;";
                }

                // Adds a CloseCard() call as an onclick attribute, alongside the OnClientClick
                // script set where the button is created.
                btnCancel.Attributes.Add("onclick", "javascript:CloseCard();");

                // Prefill happens only on the first request, and only when the ID query value is
                // present and is not the literal text "null"; both pickers get the same location,
                // so an unchanged OK sends equal source and target through Check.
                if (!Page.IsPostBack && !string.IsNullOrEmpty(Request.QueryString["ID"]) && !Request.QueryString["ID"].ToString().Equals("null"))
                {
                    InvLocationDTO dto = invLocationService.FindById(Request.QueryString["ID"]);
                    refTxtBoxSrc.Text = dto.Name;
                    refTxtBoxTarget.Text = dto.Name;
                    // The format "AA_InventoryLocation:ID" is what BtnOK_Click splits on ':' to
                    // get the node type and the ID.
                    refTxtBoxSrc.Value = "AA_InventoryLocation" + ":" + dto.ID;
                    refTxtBoxTarget.Value = "AA_InventoryLocation" + ":" + dto.ID;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is caught here and only its message is kept in a local,
                // so the rest of the page lifecycle continues.
                string sMessage = ex.Message;
            }
        }

        private void intToolTip()
        {
            // Fills the OK and Cancel captions and tooltips from the AA resource set.
            this.btnOK.ToolTip = this.GetGlobalResourceObject("AA", "ClientTip_Common_016").ToString();
            btnOK.Text = this.GetGlobalResourceObject("AA", "ClientTip_Common_Affirmance").ToString();
            this.btnCancel.ToolTip = this.GetGlobalResourceObject("AA", "ClientTip_Common_017").ToString();
            btnCancel.Text = this.GetGlobalResourceObject("AA", "ClientTip_Common_Cancel").ToString();
        }
        // 判断字段长度是否符合要求
        protected string LongThanDefine(IList list, int length)
        {
            // Collects every string in the list that is longer than length, joined by commas; for
            // ["ab","abcd"] with length 3 the result is "abcd". An empty list, or one with no long
            // entries, gives an empty string, and every element must be a string or the foreach
            // cast throws.
            StringBuilder sb = new StringBuilder();

            foreach (string str in list)
            {
                if (str.Length > length)
                {
                    sb.Append(str);
                    sb.Append(",");
                }
            }
            // 去掉最后一个逗号
            if (sb.Length != 0)
                sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Flattens ';'-separated groups of ','-separated items into one list, so "a,b;c" gives a,
        /// b, c. Empty parts are kept, so "a;" gives a and an empty item; null or empty input gives
        /// an empty list.
        /// </summary>
        protected IList SplitString(string mssg)
        {
            IList array = new ArrayList();

            if (string.IsNullOrEmpty(mssg))
                return array;

            string[] mssgArray = mssg.Split(';');
            for (int j = 0; j < mssgArray.Length; j++)
            {
                string[] strArray = mssgArray[j].Split(',');

                for (int i = 0; i < strArray.Length; i++)
                {
                    array.Add(strArray[i]);
                }
            }
            return array;
        }


        /// <summary>
        /// Parses the string returned by Copy by keeping the second comma-separated field of each
        /// ';'-separated record, so "x,A;y,B" yields A and B. Each record needs at least one comma
        /// or strArray[1] throws IndexOutOfRangeException; null or empty input gives an empty list,
        /// which BtnOK_Click treats as success.
        /// </summary>
        protected IList IsException(string message)
        {
            IList array = new ArrayList();

            if (string.IsNullOrEmpty(message))
                return array;

            string[] mssgArray = message.Split(';');
            for (int j = 0; j < mssgArray.Length; j++)
            {
                string[] strArray = mssgArray[j].Split(',');
                array.Add(strArray[1].ToString());
            }
            return array;
        }

        /// <summary>
        /// AJAX entry point for the OK button. ProcessPostData supplies the context, and the value
        /// returned by BtnOK_Click is ignored because that method only ever returns the context it
        /// was given.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            return ProcessPostData(ctx =>
            {
                BtnOK_Click(ctx);
                return;
            });
        }

        // "确定"按钮事件
        public PageLoadContext BtnOK_Click(PageLoadContext context)
        {
            // Starts with code 0 and points Data at the page's client script collection; each
            // check below only registers an alert or the CopySuccess() script under key "eee" and
            // returns this context.
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;

            try
            {
                // Each picker value becomes a two-part [type, ID] array: "AA_Warehouse:12" gives
                // AA_Warehouse and 12, while a value with no ':' is taken as an inventory location
                // ID.
                string[] srcArray = new string[2];
                string[] targetArray = new string[2];
                string src = this.refTxtBoxSrc.Value; //获得参照的源节点的值
                string target = this.refTxtBoxTarget.Value;//获得参照的目标节点的值

                if (src != string.Empty)
                {
                    if (src.Split(':').Length == 1)
                    {
                        srcArray[0] = "AA_InventoryLocation";
                        srcArray[1] = src;
                    }
                    else
                    {
                        srcArray = this.refTxtBoxSrc.Value.Split(':');//将参照的源节点的编码和ID分开
                    }

                }
                else    //若参照中源节点编码为空，则弹出错误信息
                {
                    // An empty source value shows alert AA130188 and returns with the code still
                    // 0.
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130188").ToString() + "');", true);
                    return context;
                }

                if (target != string.Empty)
                {
                    if (target.Split(':').Length == 1)
                    {
                        targetArray[0] = "AA_InventoryLocation";
                        targetArray[1] = target;
                    }
                    else
                    {
                        targetArray = this.refTxtBoxTarget.Value.Split(':');//将参照的目标节点的编码和ID分开
                    }

                }
                else//若参照中目标节点编码为空，则弹出错误信息
                {
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130189").ToString() + "');", true);
                    return context;
                }

                // Shows the same AA130189 alert used for an empty target when both split arrays
                // have only one element.
                if (srcArray.Length == 1 && targetArray.Length == 1)
                {
                    ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130189").ToString() + "');", true);
                    return context;
                }

                // If either part of the source pair is empty, as with "AA_Warehouse:", nothing
                // below runs and the method returns code 0 with no script registered.
                if (srcArray[0] != string.Empty && srcArray[1] != string.Empty)
                {
                    try
                    {
                        // Throughout this block, IDs have commas removed and single quotes doubled
                        // before they go inside a quoted filter literal. A warehouse source is
                        // matched on idWarehouse and any other type on idParent.
                        string where = string.Empty;
                        if (srcArray[0] == "AA_Warehouse")
                            where = string.Format("InvLocationDTO.idWarehouse ='{0}'", srcArray[1].Replace(",", string.Empty).Replace("'", "''"));
                        else
                            where = string.Format("InvLocationDTO.idParent ='{0}'", srcArray[1].Replace(",", string.Empty).Replace("'", "''"));
                        // The source must have at least one location under it, otherwise alert
                        // AA130190 is shown.
                        if (invLocationService.FindList(where).Count == 0)
                        {
                            ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130190").ToString() + "');", true);
                            return context;
                        }

                        // Both picker texts must be non-empty, as well as their values.
                        if (string.IsNullOrEmpty(this.refTxtBoxSrc.Text))
                        {
                            ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130191").ToString() + "');", true);
                            return context;

                        }
                        if (string.IsNullOrEmpty(this.refTxtBoxTarget.Text))
                        {
                            ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130192").ToString() + "');", true);
                            return context;

                        }
                        // Check rejects three cases: a warehouse copied into one of its own
                        // locations, a location copied into any ID its descendant lookup returns,
                        // and a warehouse copied onto itself.
                        if (Check(srcArray, targetArray))
                        {
                            //不允许复制到自身及子节点中
                            ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA1302001").ToString() + "');", true);
                            return context;
                        }
                        string str = string.Empty;
                        // Copy takes four slots in this order: source warehouse, source location,
                        // target warehouse and target location, with null in the unused ones. A
                        // location target is loaded first and rejected with alert AA130199 when
                        // Disabled is true.
                        if (srcArray[0] == "AA_Warehouse" && targetArray[0] == "AA_InventoryLocation")
                        {
                            if (invLocationService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")).Disabled == true)
                            {
                                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130199").ToString() + "');", true);
                                return context;
                            }
                            str = invLocationService.Copy(warehouseService.FindById(srcArray[1].Replace(",", string.Empty).Replace("'", "''")), null, null, invLocationService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")));
                        }
                        else if (srcArray[0] == "AA_Warehouse" && targetArray[0] == "AA_Warehouse")
                            str = invLocationService.Copy(warehouseService.FindById(srcArray[1].Replace(",", string.Empty).Replace("'", "''")), null, warehouseService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")), null);
                        else if (srcArray[0] == "AA_InventoryLocation" && targetArray[0] == "AA_InventoryLocation")
                        {
                            if (invLocationService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")).Disabled == true)
                            {
                                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + this.GetGlobalResourceObject("AA", "AA130199").ToString() + "');", true);
                                return context;
                            }
                            str = invLocationService.Copy(null, invLocationService.FindById(srcArray[1].Replace(",", string.Empty)), null, invLocationService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")));
                        }
                        else if (srcArray[0] == "AA_InventoryLocation" && targetArray[0] == "AA_Warehouse")
                            str = invLocationService.Copy(null, invLocationService.FindById(srcArray[1].Replace(",", string.Empty)), warehouseService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")), null);
                        else if (srcArray[0] == "AA_" && targetArray[0] == "AA_")
                            str = invLocationService.Copy(null, invLocationService.FindById(srcArray[1].Replace(",", string.Empty).Replace("'", "''")), null, invLocationService.FindById(targetArray[1].Replace(",", string.Empty).Replace("'", "''")));
                        // An empty result from Copy leads to CopySuccess(). This also happens when
                        // no type pair above matched, since str then stays empty.
                        IList ilist = IsException(str);

                        if (ilist.Count == 0)
                        {
                            ClientScript.RegisterStartupScript(GetType(), "eee", "CopySuccess();", true);
                            return context;
                        }
                        else if (ilist.Count > 0)
                        {
                            // Joins the second fields in brackets, so A and B become "[A,B]",
                            // which fills {0} of resource AA130131. The text is JavaScript-encoded
                            // before it goes into the alert, so quotes in it stay inside the
                            // string literal.
                            string mssg = string.Empty;
                            foreach (string message in ilist)
                            {
                                mssg = mssg + message.ToString() + ",";
                            }
                            if (mssg.Length != 0)
                                mssg = mssg.Substring(0, mssg.LastIndexOf(","));

                            mssg = "[" + mssg + "]";
                            string Success = string.Format(this.GetGlobalResourceObject("AA", "AA130131").ToString(), mssg);

                            ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(Success) + "');", true);
                            return context;
                        }
                        else
                        {
                            ClientScript.RegisterStartupScript(GetType(), "eee", "CopySuccess();", true);
                            return context;
                        }
                    }

                    catch (BusinessException ex)
                    {
                        // A BusinessException is stored in session under BizError, a Refresh()
                        // script is registered and the handler shows the error on the page; the
                        // context then gets code 999 and the exception message.
                        TPContext.Current.Session["BizError"] = ex; //保存异常
                        ClientScript.RegisterStartupScript(GetType(), "eee", "Refresh();", true);
                        ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);//页面显示
                        context.Code = "999";
                        context.Message = ex.Message;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any other exception, such as one from a service lookup, goes to the page handler
                // and sets code 999 and the message, but is not stored in session and registers no
                // Refresh() script.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);//页面显示
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }

        /// <summary>
        /// 判断参照中的值是否符合标准:如果源节点是仓库，目标节点仓库为源节点仓库，则不能复制；
        /// 如果源节点是存货货位，目标节点是存货货位，目标节点的子节点包括目标节点自身，则不能复制；
        /// 如果源节点是仓库，目标节点是仓库，且值相同，则不能复制
        /// </summary>
        private bool Check(string[] src, string[] target)
        {
            // Returns true when the pair must not be copied. A location copied into a warehouse is
            // never rejected here.
            string strWhere = string.Empty;
            if (src[0] == "AA_Warehouse" && target[0] == "AA_InventoryLocation")//如果源节点是仓库，目标节点是存货货位
            {
                strWhere = string.Format("InvLocationDTO.ID ='{0}'", target[1].ToString().Replace("'", "''"));
                UFTable table = invLocationService.FindTable(strWhere);
                // table.Count guards against a target ID that matches no row; the warehouse test
                // is an exact string comparison of idwarehouse with the source ID.
                if (table.Count > 0 && table[0]["idwarehouse"].ToString() == src[1])
                {
                    return true;
                }
            }
            else if (src[0] == "AA_InventoryLocation" && target[0] == "AA_InventoryLocation")//如果源节点是存货货位，目标节点是存货货位
            {
                // GetEndNodeClassess fills this list, and the list is then scanned for the target
                // ID.
                IList<string> locationClassIdList = new List<string>();//存放自身节点及子节点

                //遍历所有的子节点，将其存入到classIdList中
                GetEndNodeClassess(src[1], locationClassIdList);

                foreach (string temp in locationClassIdList)
                {
                    //若源节点与目标节点相等或目标节点在其之下，则说明两个节点相同，则不能复制
                    if (temp == target[1])
                    {
                        return true;
                    }
                }
            }
            else if (src[0] == "AA_Warehouse" && target[0] == "AA_Warehouse" && src[1] == target[1])//如果源节点是仓库，目标节点是仓库，且值相同则不能复制
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Appends to classIdList, without clearing it, the Id of each location whose inId column
        /// contains currentClassId as a substring, found with a LIKE filter. A null ID becomes the
        /// text '0' with its quotes, which quote doubling turns into ''0'' inside the pattern.
        /// </summary>
        private void GetEndNodeClassess(string currentClassId, IList<string> classIdList)
        {
            if (currentClassId == null)
            {
                currentClassId = "'0'";
            }
            foreach (DataRow row in invLocationService.FindTable("Id", string.Format(" inId like '%{0}%'", currentClassId.Replace("'", "''"))).DataTable.Rows)
            {
                classIdList.Add(row["Id"].ToString());
            }
        }

        /// <summary>
        /// 初始化皮肤
        /// </summary>
        private void InitTheme()
        {
            // The query-string "Skin" value is the starting theme; a non-empty session skin
            // overrides it below.
            themeName = Request.QueryString["Skin"];

            // Any exception in this block is caught and ignored, which leaves themeName and
            // Page.Theme as they were set before it was thrown.
            try
            {
                // A session skin takes priority. For the uftsystem data source it is applied
                // directly; otherwise the user's stored skin rows are read, the last row's Skin
                // overwrites the session value, and that value is applied. Both paths return
                // before the final session write-back.
                if (Convert.ToString(TPContext.Current.Session["Skin"]) != string.Empty && Convert.ToString(TPContext.Current.Session["Skin"]) != null)
                {
                    UserInfo userInfo = (UserInfo)TPContext.Current.User;

                    // A null user returns with Page.Theme unset and themeName still holding the
                    // query-string value.
                    if (userInfo == null)
                        return;

                    if (userInfo.DataSource.ToLower() == "uftsystem")
                    {
                        themeName = Convert.ToString(TPContext.Current.Session["Skin"]);
                        this.Page.Theme = Convert.ToString(TPContext.Current.Session["Skin"]);
                    }
                    else
                    {
                        DataTable dt = (ServiceFactory.getService() as ISkin).GetUserSkin().DataTable;
                        if (dt.Rows.Count != 0)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                TPContext.Current.Session["Skin"] = dr["Skin"];
                            }
                        }
                        themeName = Convert.ToString(TPContext.Current.Session["Skin"]);
                        this.Page.Theme = Convert.ToString(TPContext.Current.Session["Skin"]);
                    }
                    return;
                }

                // Without a session skin, a non-empty query-string theme is used. Otherwise
                // "Ufida" is used when the session has no entry at all, or else whatever the
                // session holds. The chosen name is then written back to the session.
                if (themeName != string.Empty && themeName != null)
                    this.Page.Theme = ThemeName;
                else if (TPContext.Current.Session["Skin"] == null)
                {
                    themeName = "Ufida";
                    this.Page.Theme = themeName;
                }
                else
                {
                    themeName = Convert.ToString(TPContext.Current.Session["Skin"]);
                    this.Page.Theme = Convert.ToString(TPContext.Current.Session["Skin"]);
                }
                TPContext.Current.Session["Skin"] = ThemeName;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// InitTheme applies this property to Page.Theme and writes it back to the session; it
        /// reads and writes themeName directly.
        /// </summary>
        public string ThemeName { get { return themeName; } set { themeName = value; } }
    }
}
