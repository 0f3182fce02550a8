// Stand-in for Ufida.T.BAP.Web.Base.AjaxAction.AjaxActionContext, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Base.AjaxAction
{
    public class AjaxActionContext
    {
        public Dictionary<string, object> RequestData { get; set; }
        public ResponseData ResponseData { get; set; }
    }
}
