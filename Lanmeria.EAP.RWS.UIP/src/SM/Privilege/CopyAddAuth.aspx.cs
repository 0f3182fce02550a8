/*
 * Serves the page that copies privileges from a source user or group to a target user, group or
 * group membership, or, when query value t is 1, copies data privileges. Page_Load reads the
 * request, sets the page title and picks _userFlag from AuthType and Type2. Page_LoadComplete then
 * writes _userFlag, t and localized texts into placeholders. The Ajax method LoadTreeNodes builds
 * the tree of possible sources from the parsed query string. AuthChangeType and DataAuthChangeType
 * perform the copy, reset the affected users' vouchers and menu cache, and on YMS deployments flag
 * the privilege cache for resync.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Linq;
    using System.Web;
    using Ufida.T.AA.DTO;
    using Ufida.T.AA.Interface;
    using Ufida.T.BAP.Web.Base;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Aop.Server;
    using Ufida.T.EAP.Data;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.Privilege;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.UFWeb.UI;
    using Ufida.T.EAP.WebController;
    using Ufida.T.UIP.Base.ExceptionHandler;

    /// <summary>
    /// Publishes the [AjaxMethod] members under the client namespace CopyAddAuth; Page_Load
    /// registers this type through RegisterTypeForAjaxNonDefaultScript.
    /// </summary>
    [AjaxNamespace("CopyAddAuth")]
    public class CopyAddAuth : PrivilegePageBase
    {
        /// <summary>
        /// OK and Cancel buttons are built in code, not markup; Page_PreLoad gives them their style
        /// and localized captions before adding them.
        /// </summary>
        private readonly HtmlInputButton Button1 = new HtmlInputButton { ID = "Button1" };
        private readonly HtmlInputButton Button2 = new HtmlInputButton { ID = "Button2" };
        /// <summary>
        /// Each service field is filled once per page instance when it is constructed, by casting
        /// the result of the argument-free ServiceFactory.getService.
        /// </summary>
        private IFunctionAuthService functionAuth = (IFunctionAuthService)ServiceFactory.getService();
        private IOperationAuthService hoa = (IOperationAuthService)ServiceFactory.getService();
        private IMarketingOrganService ms = (IMarketingOrganService)ServiceFactory.getService();
        private IHoldRowAuthService hrs = (IHoldRowAuthService)ServiceFactory.getService();
        private IMenuService imenu = ServiceFactory.getService() as IMenuService;
        /// <summary>
        /// Client-side mode flag with the values "User", "BelongGroup" or "Group", the same strings
        /// AuthChangeType tests in its skey argument; it stays "User" on postbacks because
        /// Page_Load only sets it on the first request.
        /// </summary>
        protected string _userFlag = "User";
        /// <summary>
        /// Holds the TUser request value after Page_Load; LoadTreeNodes overwrites it with the id
        /// whose row is left out of the tree. AuthChangeType and DataAuthChangeType have a
        /// parameter of the same name that hides this field.
        /// </summary>
        protected string tuserId;
        /// <summary>
        /// Value of query parameter t; 1 selects the data privilege title in Page_Load and is the
        /// only value for which LoadTreeNodes returns child nodes.
        /// </summary>
        protected int t;

        protected override void Page_PreLoad()
        {
            Button1.Attributes["class"] = "btn_normal big";
            Button1.Value = GetGlobalResourceObject("Common", "CommonOK");
            AddControls(new Control[] { Button1 });
            Button2.Attributes["class"] = "btn_normal big";
            Button2.Value = GetGlobalResourceObject("Common", "CommonCancel");
            AddControls(new Control[] { Button2 });
        }

        /// <summary>
        /// Each ReplaceTextResult pairs a placeholder id with its text, so _userFlag and t must
        /// already be set by Page_Load for their current values to be written out.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.SaveSuccess", Text = GetGlobalResourceObject("Privilege", "SaveSuccess") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "_userFlag", Text = _userFlag } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "ThemeName", Text = ThemeName } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "t", Text = t } });

            // The full-width exclamation mark is removed from this resource text before it is
            // written out.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.SelectUAndG", Text = GetGlobalResourceObject("Privilege", "SelectUAndG").Replace("！", "") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.Cover", Text = this.GetGlobalResourceObject("Privilege", "Cover") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.Addition", Text = this.GetGlobalResourceObject("Privilege", "Addition") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.Instruction", Text = this.GetGlobalResourceObject("Privilege", "Instruction") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.SrcExplain", Text = this.GetGlobalResourceObject("Privilege", "SrcExplain") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.TrgExplain", Text = this.GetGlobalResourceObject("Privilege", "TrgExplain") } });

            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Privilege.AuthCopyError001", Text = this.GetGlobalResourceObject("Privilege", "AuthCopyError001") } });

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Runs on every request, so the title and Ajax registration are redone on postbacks, while
        /// _userFlag and the queryString script are only set on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.t = HttpGetter.GetInt("t");
            if (this.t == 1)
            {
                this.Page.Title = ResourceHelper.GetResourceValue("Privilege", "DataAuthCopy");
            }
            else
            {
                this.Page.Title = ResourceHelper.GetResourceValue("Privilege", "AuthCopy");
            }
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(CopyAddAuth));
            new BasePage().RegCtlCss(this);
            // Type2 and TUser may be absent; a missing Type2 simply leaves _userFlag as "User".
            string Type2 = base.Request.Params["Type2"];
            this.tuserId = base.Request.Params["TUser"];
            if (!base.IsPostBack)
            {
                try
                {
                    // Any AuthType other than exactly "Group", including a missing one, is treated
                    // as a user copy.
                    if (base.Request.Params["AuthType"] != "Group")
                    {
                        if (Type2 == "BelongGroup")
                        {
                            this._userFlag = "BelongGroup";
                        }
                        else
                        {
                            this._userFlag = "User";
                        }
                    }
                    else
                    {
                        this._userFlag = "Group";
                    }
                    // Exposes the raw query string to client script as queryString, escaped with
                    // JavaScriptStringEncode so quotes in it cannot end the string literal.
                    // LoadTreeNodes takes a string in this form and parses it.
                    base.ClientScript.RegisterClientScriptBlock(base.GetType(), "querystring", "var queryString='" + HttpUtility.JavaScriptStringEncode(base.Request.QueryString.ToString()) + "';", true);
                }
                catch (Exception exp)
                {
                    // Errors are handed to the page exception handler rather than propagated, so
                    // the page still renders.
                    ExceptionHandlerFactory.GetExceptionHandler(exp).Handle(this.Page);
                }
            }
        }

        /// <summary>
        /// Returns the nodes for one level of the source tree: value "root" asks for top-level
        /// rows, any other value asks for the rows whose ParentID equals it. Keys read from
        /// queryString are AuthType, Type2, TUser, userID, t and uid.
        /// </summary>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string queryString, string value)
        {
            NameValueCollection nvs = HttpUtility.ParseQueryString(queryString);
            DataTable dt;
            List<TreeNodeInfo> listTreeNodes = new List<TreeNodeInfo>();
            // For user and group-membership copies the rows come from ConstructAuthCopy(true,
            // TUser); for group copies they come from ConstructAuthCopy(false, userID).
            if (nvs["AuthType"] != "Group")
            {
                if (nvs["Type2"] == "BelongGroup")
                {
                    // In membership mode the row to exclude is the first group returned for TUser
                    // rather than TUser itself; when no group is returned, tuserId keeps its
                    // earlier value.
                    List<UserDTO> groupCol = jm.FindGroupObjects(nvs["TUser"].ToString());
                    if (groupCol != null && groupCol.Count > 0)
                    {
                        this.tuserId = groupCol[0].ID.ToString();
                    }
                }
                else
                {
                    this.tuserId = nvs["TUser"].ToString();
                }
                dt = jm.ConstructAuthCopy(true, nvs["TUser"]).DataTable;
            }
            else
            {
                this.tuserId = nvs["userID"].ToString();
                dt = jm.ConstructAuthCopy(false, nvs["userID"]).DataTable;
            }
            // Each candidate row is tested independently, and child detection rescans all rows, so
            // the cost grows with the square of the row count.
            foreach (DataRow dr in dt.Rows)
            {
                // Drops the target's own row, compared case-insensitively, so the target never
                // appears as its own source.
                if (dr["Id"].ToString().Equals(this.tuserId, StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }
                // Root rows are those with a DBNull ParentID. The uid row is hidden only when t is
                // "1"; for other t values uid is not read at all, because || stops after the first
                // test.
                if (value == "root")
                {
                    //如果是根节点
                    //如果父节点是根，并且不是用户自己，则可展示
                    if ((dr["ParentID"] is DBNull) && ((nvs["t"] != "1") || (!dr["Id"].ToString().Equals(nvs["uid"].ToString(), StringComparison.CurrentCultureIgnoreCase))))
                    {
                        TreeNodeInfo tn = new TreeNodeInfo();
                        tn.Text = GetNodeText(dr);
                        // Node value packs id and category as "Id#Category", for example row Id 42
                        // with Category 1 becomes "42#1".
                        tn.Value = dr["Id"].ToString() + "#" + dr["Category"].ToString();
                        // A node starts as a leaf and becomes expandable on the first row naming
                        // it as parent, except when t is "0", where the loop stops first and the
                        // node stays a leaf.
                        tn.IsLeaf = true;
                        foreach (DataRow ndr in dt.Rows)
                        {
                            if (ndr["ParentID"].ToString() == dr["Id"].ToString())
                            {
                                //如果t=0, 关闭的话, 不展开
                                if (nvs["t"] == "0")
                                {
                                    break;
                                }
                                tn.IsLeaf = false;
                                break;
                            }
                        }
                        listTreeNodes.Add(tn);
                    }
                }
                else
                {
                    // Child levels are only served when t is "1"; for any other t a non-root
                    // request returns an empty list. The uid row is skipped here too.
                    if ((dr["ParentID"].ToString() == value) && (nvs["t"] == "1") && (!dr["Id"].ToString().Equals(nvs["uid"].ToString(), StringComparison.CurrentCultureIgnoreCase)))
                    {
                        TreeNodeInfo tn = new TreeNodeInfo();
                        tn.Text = GetNodeText(dr);
                        tn.Value = dr["Id"].ToString() + "#" + dr["Category"].ToString();
                        tn.IsLeaf = true;
                        foreach (DataRow ndr in dt.Rows)
                        {
                            if (ndr["ParentID"].ToString() == dr["Id"].ToString())
                            {
                                tn.IsLeaf = false;
                                break;
                            }
                        }
                        listTreeNodes.Add(tn);
                    }
                }
            }

            return listTreeNodes;
        }

        /// <summary>
        /// Shows Name alone when RealName is DBNull, otherwise "Name RealName", for example "jdoe"
        /// and "J Doe" give "jdoe J Doe".
        /// </summary>
        private string GetNodeText(DataRow dr)
        {
            if (dr["RealName"] is DBNull)
            {
                return dr["Name"].ToString();
            }
            else
            {
                return dr["Name"].ToString() + " " + dr["RealName"].ToString();
            }
        }

        /// <summary>
        /// Copies function privileges from suserId to tuserId. sType describes the source, and skey
        /// ("User", "Group" or "BelongGroup") describes the target. Returns an anonymous object
        /// whose data is "true" or "false" and whose msg carries the service message, or, when the
        /// headquarters rule blocks the copy, data holds the AuthCopyError001 text.
        /// </summary>
        [AjaxMethod]
        public Object AuthChangeType(string suserId, string tuserId, bool state, int sType, string skey)
        {
            string msg = string.Empty;
            bool result = true;
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            #region 如果启用了营销机构，那么总部组织不能授权给一般组织

            // Only with marketing organs set up: the copy is refused when the source is a
            // headquarters organ and the target is not. An sType or skey outside the checked
            // values leaves its flag false, so such a copy is never refused.
            if (this.functionAuth.IsSetupMarketOrgan())
            {
                //判断目标和源的营销组织类型
                UserDTO userDTO = null;
                UserDTO targetUser = null;
                MarketingOrganDTO srcmarketingOrganDTO = null;
                MarketingOrganDTO trgmarketingOrganDTO = null;
                bool srcIsHeadQuarters = false;
                bool trgIsHeadQuarters = false;
                // sType 1 reads IsHeadQuarters straight from the DTO found by jn.FindById. Types 2
                // and 3 follow the DTO's IdMarketingOrgan to the marketing organ and read
                // IsHeaderQuaters there.
                if (sType == 1)
                {
                    userDTO = jn.FindById(suserId);
                    if (userDTO != null)
                    {
                        srcIsHeadQuarters = userDTO.IsHeadQuarters;
                    }
                }
                else if (sType == 2 || sType == 3)
                {
                    userDTO = jm.FindById(suserId);
                    if (userDTO.IdMarketingOrgan != null && userDTO.IdMarketingOrgan.ToString() != "")
                    {
                        srcmarketingOrganDTO = ms.FindById(userDTO.IdMarketingOrgan.ToString());
                        if (srcmarketingOrganDTO != null)
                        {
                            srcIsHeadQuarters = srcmarketingOrganDTO.IsHeaderQuaters;
                        }
                    }
                }
                if (skey == "Group")
                {
                    targetUser = jn.FindById(tuserId);
                    if (targetUser != null)
                    {
                        trgIsHeadQuarters = targetUser.IsHeadQuarters;
                    }
                }
                else if (skey == "User" || skey == "BelongGroup")
                {
                    targetUser = jm.FindById(tuserId);
                    if (targetUser.IdMarketingOrgan != null && targetUser.IdMarketingOrgan.ToString() != "")
                    {
                        trgmarketingOrganDTO = ms.FindById(targetUser.IdMarketingOrgan.ToString());
                        if (trgmarketingOrganDTO != null)
                        {
                            trgIsHeadQuarters = trgmarketingOrganDTO.IsHeaderQuaters;
                        }
                    }
                }
                //如果源营销组织是总部组织，目标营销组织不是总部组织，不能复制
                if (!trgIsHeadQuarters & srcIsHeadQuarters)
                {
                    // Returns before any privilege, voucher or cache change is made.
                    return new
                    {
                        data = ResourceHelper.GetResourceValue("Privilege", "AuthCopyError001"),
                        msg = msg
                    };
                }
            }

            #endregion

            // Every user-target branch resets the target's voucher and queues it for cache sync.
            // For sType 1 and 2 the source id is passed through, while any other sType also passes
            // the source's first group id from GetUser.
            if (skey == "User")
            {
                if (sType == 1)
                {
                    string suid = suserId;
                    result = this.hoa.AssistantAuth(suid, tuserId, state, 1, out msg);
                    VoucherHelper.ResetVoucherByUserID(tuserId);
                    //手工版刷新用户权限缓存
                    SetUserIdToList(tuserId, ref list);
                }
                else if (sType == 2)
                {
                    result = this.hoa.AssistantAuth(suserId, tuserId, state, 2, out msg);
                    VoucherHelper.ResetVoucherByUserID(tuserId);
                    //手工版刷新用户权限缓存
                    SetUserIdToList(tuserId, ref list);
                }
                else
                {
                    string suid = GetUser(suserId);
                    result = this.hoa.AssistantUserAuth(suid, suserId, tuserId, state, 3, out msg);
                    VoucherHelper.ResetVoucherByUserID(tuserId);
                    //手工版刷新用户权限缓存
                    SetUserIdToList(tuserId, ref list);
                }
            }
            else if (skey == "Group")
            {
                // Group copy from sType 1 resets no voucher and queues no id, so a YMS sync gets
                // an empty list.
                if (sType == 1)
                {
                    string suId = suserId;
                    string suTuserId = tuserId;
                    result = this.hoa.AssistantGroupAuth(suId, suTuserId, state, 1, out msg);
                }
                else
                {
                    string tuId = tuserId;
                    result = this.hoa.AssistantGroupAuth(suserId, tuId, state, 2, out msg);
                    // Resets and queues every UserId listed for the target group, skipping
                    // duplicates; if the group has no rows, the group id itself is reset and
                    // queued.
                    UFTable groupUserTable = jn.FindUser(tuId);
                    if (groupUserTable.DataTable.Rows.Count > 0)
                    {
                        System.Collections.IEnumerator ier = groupUserTable.DataTable.Rows.GetEnumerator();
                        while (ier.MoveNext())
                        {
                            string tPid = ((DataRow)ier.Current)["UserId"].ToString();
                            VoucherHelper.ResetVoucherByUserID(tPid);
                            //手工版刷新用户权限缓存
                            if (!list.Contains(tPid))
                            {
                                list.Add(tPid);
                            }

                        }
                    }
                    else
                    {
                        VoucherHelper.ResetVoucherByUserID(tuId);
                        //手工版刷新用户权限缓存
                        SetUserIdToList(tuId, ref list);
                    }
                }
            }
            else if (sType == 2)
            {
                // Reached for skey "BelongGroup" or any unmatched skey. Only sType 2 and 3 copy
                // anything; otherwise result keeps its initial true.
                result = this.hoa.AssistantBelongGroupAuth(suserId, tuserId, state, 2);
                VoucherHelper.ResetVoucherByUserID(tuserId);
                //手工版刷新用户权限缓存
                SetUserIdToList(tuserId, ref list);
            }
            else if (sType == 3)
            {
                result = this.hoa.AssistantBelongGroupAuth(suserId, tuserId, state, 3);
                VoucherHelper.ResetVoucherByUserID(tuserId);
                //手工版刷新用户权限缓存
                SetUserIdToList(tuserId, ref list);
            }

            // Runs after every branch that was not refused, so menus are rebuilt with the new
            // privileges.
            imenu.ResetMenuCache();
            // On YMS deployments the collected user ids are flagged for privilege-cache resync.
            if (ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.YMS)
            {
                //（云服务器上）缓存更新标记
                (ServiceFactory.getService() as IPrivilegeCacheService).SynCache(list, true, false);
            }
            return new
            {
                data = result.ToString().ToLower(),
                msg = msg
            };
        }

        /// <summary>
        /// Adds one id or a comma-separated list to list without duplicates, for example "a,b,a"
        /// adds a and b. Null or whitespace input adds nothing. Segments are not trimmed, so "a, b"
        /// adds " b".
        /// </summary>
        private void SetUserIdToList(string userids, ref List<string> list)
        {
            if (!string.IsNullOrWhiteSpace(userids))
            {
                if (userids.Contains(","))
                {
                    foreach (var uid in userids.Split(','))
                    {
                        if (!list.Contains(uid))
                        {
                            list.Add(uid);
                        }
                    }
                }
                else
                {
                    if (!list.Contains(userids))
                    {
                        list.Add(userids);
                    }
                }
            }
        }

        /// <summary>
        /// Data privilege copy that hands both ids to CoverDataAuth. data is "false" when no source
        /// user is found or tuserId is null, and then no caches are touched.
        /// </summary>
        [AjaxMethod]
        public Object DataAuthChangeType(string suserId, string tuserId)
        {
            UserDTO source = jm.FindById(suserId);
            UserDTO target = jm.FindById(tuserId);
            bool result = false;
            if (source != null && tuserId != null)
            {
                result = this.hrs.CoverDataAuth(suserId, tuserId);
                imenu.ResetMenuCache();
                // Unlike AuthChangeType, passes no id list to SynCache.
                if (ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.YMS)
                {
                    //（云服务器上）缓存更新标记
                    (ServiceFactory.getService() as IPrivilegeCacheService).SynCache(null, true, false);
                }
            }
            return new
            {
                data = result.ToString().ToLower()
            };
        }

        /// <summary>
        /// Returns the ID of the first entry from FindGroupObjects as a string, or an empty string
        /// when the list is empty.
        /// </summary>
        private string GetUser(string id)
        {
            string suid = string.Empty;
            List<UserDTO> groupCol = jm.FindGroupObjects(id);
            if (groupCol.Count > 0)
            {
                suid = Convert.ToString(groupCol[0].ID);
            }
            return suid;
        }
    }
}
