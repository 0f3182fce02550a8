// Stand-in for AjaxPro.IJavaScriptConverter, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace AjaxPro
{
    public interface IJavaScriptConverter
    {
        string Serialize(List<object> toolbarItems);

        /// <summary>The value as JavaScript (JSON) text.</summary>
        string Serialize(object o);
    }
}
