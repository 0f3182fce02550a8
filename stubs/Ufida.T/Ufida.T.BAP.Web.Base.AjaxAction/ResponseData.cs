// Stand-in for Ufida.T.BAP.Web.Base.AjaxAction.ResponseData, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Base.AjaxAction
{
    public class ResponseData
    {
        public dynamic Data { get; set; }
    }
}
