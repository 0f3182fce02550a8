// Stand-in for Ufida.T.EAP.UIP.Base.BasePage, the platform's base of the RWS pages.
namespace Ufida.T.EAP.UIP.Base
{
    public class BasePage : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public static dynamic HttpGetter { get; set; } = new StaticMembers(typeof(Ufida.T.EAP.UFWeb.UI.HttpGetter));

        /// <summary>The pages' cache: values by a name and a key, kept across requests (an import's result for the page that polls for it),
        /// each session's apart.</summary>
        private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> cache =
            new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>();
        private string cacheSession;

        public BasePage()
        {
            // A page made where the request's session is at hand (an [AjaxMethod]'s) takes it now.
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session != null)
            {
                InSession(string.Empty);
            }
        }

        /// <summary>The name in the signed-in user's session, taken when the page is made or at its first use of the cache (so
        /// that an import's callback, on a thread of its own, writes to the session that began it).</summary>
        private string InSession(string name)
        {
            if (cacheSession == null)
            {
                var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
                cacheSession = user != null && user.SessionID != null ? user.SessionID : string.Empty;
            }
            return cacheSession + "|" + name;
        }

        public void RemoveCache(string cacheNameKey, string p1, bool p2)
        {
            lock (cache)
            {
                System.Collections.Generic.Dictionary<string, object> values;
                if (cache.TryGetValue(InSession(cacheNameKey), out values))
                {
                    values.Remove(p1);
                }
            }
        }

        public void RemoveCache(string _cacheDataKey, bool p1)
        {
            lock (cache)
            {
                cache.Remove(InSession(_cacheDataKey));
            }
        }

        public void SetCache(string _cacheDataKey, string _cacheDataKey2, object p2, bool p3)
        {
            lock (cache)
            {
                System.Collections.Generic.Dictionary<string, object> values;
                if (!cache.TryGetValue(InSession(_cacheDataKey), out values))
                {
                    cache[InSession(_cacheDataKey)] = values = new System.Collections.Generic.Dictionary<string, object>();
                }
                values[_cacheDataKey2] = p2;
            }
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            return base.ProcessPostData(p0);
        }

        /// <summary>Registers the platform controls' style sheet on the page.</summary>
        public void RegCtlCss(object p0)
        {
            var page = p0 as System.Web.UI.Page;
            if (page != null)
            {
                page.ClientScript.RegisterClientScriptBlock(typeof(BasePage), "CtlCss",
                    "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + System.Web.VirtualPathUtility.ToAbsolute("~/Themes/Default/Controls.css") + "\" />", false);
            }
        }

        public object GetCache(string _cacheDataKey, string _cacheDataKey2, bool p2)
        {
            lock (cache)
            {
                System.Collections.Generic.Dictionary<string, object> values;
                object value;
                return cache.TryGetValue(InSession(_cacheDataKey), out values) && values.TryGetValue(_cacheDataKey2, out value) ? value : null;
            }
        }

        public dynamic CacheInstance { get; set; }

        /// <summary>Adds to the call's context the result of each control that the page added, where the host maps its type
        /// to one (MapperInstance), so that the page's changed controls reach the browser.</summary>
        public void ConvertToResult(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            foreach (global::Lanmeria.EAP.TSystem.Web.UI.Control control in Controls)
            {
                var result = global::Lanmeria.EAP.RWS.Base.Results.MapperInstance.ConvertToResult(control.Target);
                if (result != null)
                {
                    context.AddResults(result);
                }
            }
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext> p0)
        {
            return base.ProcessPostData(c => p0((global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext)c));
        }

        public dynamic VerticalAlign { get; set; }
        private dynamic userManager, groupManager;

        /// <summary>The privilege pages' user manager: the user service (what PrivilegePageBase calls userService).</summary>
        public dynamic jm
        {
            get { return userManager ?? (userManager = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IUserService>()); }
            set { userManager = value; }
        }

        /// <summary>The privilege pages' group manager: the group service (what PrivilegePageBase calls groupService).</summary>
        public dynamic jn
        {
            get { return groupManager ?? (groupManager = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IGroupService>()); }
            set { groupManager = value; }
        }
        public dynamic ArchieveLevel { get; set; }

        public System.Text.StringBuilder SetArchCheck(System.Data.DataTable hxd)
        {
            throw new System.NotImplementedException();
        }



        public dynamic RSServer { get; set; }


        /// <summary>Declares the named resource classes as script objects of the page (ResourceHelper_RWS).</summary>
        public void RegisterJSResource(string[] strJSResource)
        {
            Ufida.T.EAP.Aop.ResourceHelper_RWS.RegisterJSResource(this, strJSResource);
        }

        public object GetCache(string p0, string p1)
        {
            return GetCache(p0, p1, false);
        }

        public void RemoveCache(string p0, string p1)
        {
            RemoveCache(p0, p1, false);
        }

        public void SetCache(string p0, string p1, object p2)
        {
            SetCache(p0, p1, p2, false);
        }
    }
}
