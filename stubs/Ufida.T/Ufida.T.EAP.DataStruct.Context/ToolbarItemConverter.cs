// Stand-in for Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ToolbarItemConverter : global::AjaxPro.IJavaScriptConverter
    {
        public string Serialize(List<object> toolbarItems)
        {
            throw new NotImplementedException();
        }
    }
}
