// Stand-in for Ufida.T.BAP.Web.MVC.RequestContext, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.MVC
{
    public class RequestContext
    {
        public RequestContext()
        {
        }

        public RequestContext(global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx p0, System.Web.HttpContext current)
        {
            Page = p0;
            HttpContext = current;
        }

        public global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx Page { get; private set; }

        public System.Web.HttpContext HttpContext { get; private set; }
    }
}
