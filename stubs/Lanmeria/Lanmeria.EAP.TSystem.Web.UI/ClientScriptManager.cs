// Stand-in for Lanmeria.EAP.TSystem.Web.UI.ClientScriptManager: the page's scripts (startup scripts and blocks), kept as a list (Scripts) that an [AjaxMethod]
// answers, and handed on to System.Web's manager of the page, which renders them, where there is one.
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class ClientScriptManager
    {
        private readonly System.Web.UI.ClientScriptManager page;
        private readonly Dictionary<string, string> scripts = new Dictionary<string, string>();

        public ClientScriptManager()
        {
        }

        public ClientScriptManager(System.Web.UI.ClientScriptManager page)
        {
            this.page = page;
        }

        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        private readonly ClientScriptList registered = new ClientScriptList();

        /// <summary>The scripts registered (startup scripts and blocks), in order; each also found by the key it was registered under.
        /// The list itself, so that a context that holds it (context.Data = ClientScript.Scripts, before the handler registers
        /// its scripts) answers those registered after.</summary>
        public ClientScriptList Scripts
        {
            get { return registered; }
        }

        public void RegisterStartupScript(Type type, string key, string script)
        {
            RegisterStartupScript(type, key, script, false);
        }

        /// <summary>Registers a script that runs when the page starts; once a type and key.</summary>
        public void RegisterStartupScript(Type type, string key, string script, bool addScriptTags)
        {
            string name = type.FullName + "|" + key;
            if (!scripts.ContainsKey(name))
            {
                scripts[name] = script;
                keys[name] = key;
                registered.Add(key, script);
            }
            if (page != null)
            {
                page.RegisterStartupScript(type, key, script, addScriptTags);
            }
        }

        public void RegisterClientScriptInclude(string key, string url)
        {
            if (page != null)
            {
                page.RegisterClientScriptInclude(key, url);
            }
        }

        public void RegisterClientScriptInclude(Type type, string key, string url)
        {
            if (page != null)
            {
                page.RegisterClientScriptInclude(type, key, url);
            }
        }

        /// <summary>Registers a script block; once a type and key. An [AjaxMethod] answers it among the Scripts too.</summary>
        public void RegisterClientScriptBlock(Type type, string key, string script, bool addScriptTags)
        {
            string name = type.FullName + "|" + key;
            if (!scripts.ContainsKey(name))
            {
                scripts[name] = script;
                keys[name] = key;
                registered.Add(key, script);
            }
            if (page != null)
            {
                page.RegisterClientScriptBlock(type, key, script, addScriptTags);
            }
        }

        public void RegisterArrayDeclaration(string arrayName, string arrayValue)
        {
            if (page != null)
            {
                page.RegisterArrayDeclaration(arrayName, arrayValue);
            }
        }

        public bool IsClientScriptBlockRegistered(string key)
        {
            return page != null && page.IsClientScriptBlockRegistered(key);
        }

        public void RegisterClientScriptBlock(Type type, string key, string script)
        {
            RegisterClientScriptBlock(type, key, script, false);
        }

        public bool IsStartupScriptRegistered(Type p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
