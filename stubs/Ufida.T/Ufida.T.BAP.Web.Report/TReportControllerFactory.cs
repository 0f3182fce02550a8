// Stand-in for Ufida.T.BAP.Web.Report.TReportControllerFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Report
{
    public class TReportControllerFactory
    {
        public dynamic CreateController(Ufida.T.BAP.Web.MVC.RequestContext context)
        {
            throw new NotImplementedException();
        }
    }
}
