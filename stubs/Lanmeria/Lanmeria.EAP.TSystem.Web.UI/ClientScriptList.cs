// Stand-in for the list of a page's startup scripts (ClientScriptManager.Scripts): their texts, in order, as an [AjaxMethod]
// answers them; a page finds one by the key it was registered under.
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class ClientScriptList : List<string>
    {
        private readonly List<ClientScriptItem> named = new List<ClientScriptItem>();

        public void Add(string name, string script)
        {
            Add(script);
            named.Add(new ClientScriptItem { Name = name, Script = script });
        }

        public int FindIndex(Predicate<ClientScriptItem> match)
        {
            return named.FindIndex(match);
        }
    }
}
