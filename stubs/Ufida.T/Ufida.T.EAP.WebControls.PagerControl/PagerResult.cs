// Stand-in for Ufida.T.EAP.WebControls.PagerControl.PagerResult, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls.PagerControl
{
    public class PagerResult
    {
        public string Id { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int PageCount { get; set; }
    }
}
