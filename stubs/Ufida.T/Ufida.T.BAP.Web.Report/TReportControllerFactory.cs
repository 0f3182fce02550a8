// Stand-in for Ufida.T.BAP.Web.Report.TReportControllerFactory, the report engine's controller factory, which no part
// holds: the report engine is not rebuilt, so the controller that it makes binds no report.
using System;

namespace Ufida.T.BAP.Web.Report
{
    public class TReportControllerFactory
    {
        public ReportController CreateController(Ufida.T.BAP.Web.MVC.RequestContext context)
        {
            return new ReportController();
        }

        /// <summary>A report controller of the engine that isn't here: it leaves the page's viewer empty.</summary>
        public class ReportController : Ufida.T.BAP.Web.Base.IController
        {
            public void Execute(Ufida.T.BAP.Web.MVC.RequestContext context)
            {
            }
        }
    }
}
