// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.PageEventContext, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public class PageEventContext
    {
        public string Code { get; set; }
        public string Data { get; set; }
        public string Message { get; set; }
    }
}
