// Stand-in for Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ToolbarItemConverter : global::AjaxPro.IJavaScriptConverter
    {
        public string Serialize(List<object> toolbarItems)
        {
            return Serialize((object)toolbarItems);
        }

        /// <summary>The toolbar's items as a JSON array, which the client's toolbar script is created from.</summary>
        public string Serialize(object toolbarItems)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(toolbarItems);
        }
    }
}
