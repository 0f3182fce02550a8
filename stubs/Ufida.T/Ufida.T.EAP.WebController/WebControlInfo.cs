// Stand-in for Ufida.T.EAP.WebController.WebControlInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebController
{
    public class WebControlInfo
    {
        public dynamic Name { get; set; }
        public string Text { get; set; }
    }
}
