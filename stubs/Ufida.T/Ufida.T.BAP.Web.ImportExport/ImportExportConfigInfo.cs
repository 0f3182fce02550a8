// Stand-in for Ufida.T.BAP.Web.ImportExport.ImportExportConfigInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public class ImportExportConfigInfo
    {
        public dynamic TemplateIsDiffrentFromBrowser { get; set; }
    }
}
