// Stand-in for Ufida.T.EAP.UIP.ConvertJSON, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.UIP
{
    public class ConvertJSON
    {
        public static DataTable ConvertJSONObjectToDataTable(DataTable jsonDataTable, global::AjaxPro.JavaScriptObject dtAjax, List<string> noNeedUpdateValueColumnNames)
        {
            throw new NotImplementedException();
        }

        public static DataTable ConvertJSONObjectToDataTable(global::AjaxPro.JavaScriptObject dtAjax)
        {
            throw new NotImplementedException();
        }

        public static DataTable ConvertJSONObjectToDataTable(global::AjaxPro.JavaScriptObject dtAjax, List<string> excludeProps)
        {
            throw new NotImplementedException();
        }
    }
}
