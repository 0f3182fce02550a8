// Stand-in for Ufida.T.EAP.Aop.CustomItemUiFunction, which no part holds: gathers a page's toolbar items and gives the
// script object (a JSON array) that the client's toolbar is created from.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class CustomItemUiFunction
    {
        private readonly List<object> items = new List<object>();

        public void AddItem(object toolbarItemInfo)
        {
            items.Add(toolbarItemInfo);
        }

        public string GetScript()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(items);
        }
    }
}
