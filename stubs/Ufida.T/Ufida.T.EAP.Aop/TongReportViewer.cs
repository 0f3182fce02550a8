// Stand-in for Ufida.T.EAP.Aop.TongReportViewer, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class TongReportViewer
    {
        public string ID { get; set; }
        public dynamic Width { get; set; }
        public dynamic Height { get; set; }
    }
}
