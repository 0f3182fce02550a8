// Stand-in for Ufida.T.TUFO.FormReport.UIP.FormReportOperateActionControler, which no part holds: the form reports' page for
// an operation (a form report page, written from its callers).
using System;

namespace Ufida.T.TUFO.FormReport.UIP
{
    public class FormReportOperateActionControler : FormReportControlerBase
    {
    }
}
