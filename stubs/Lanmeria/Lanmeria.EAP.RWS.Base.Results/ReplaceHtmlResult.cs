// Stand-in for Lanmeria.EAP.RWS.Base.Results.ReplaceHtmlResult, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class ReplaceHtmlResult : IControlResult
    {
        public string Id { get; set; }

        public void Render(System.Web.UI.HtmlTextWriter writer)
        {
            throw new NotImplementedException();
        }

        public void InjectFrom(object gridDoc1)
        {
            throw new NotImplementedException();
        }
    }
}
