// Stand-in for Ufida.T.EAP.UIP.Tools.ExportTableDataToSQL, which no part holds: written from its callers.

namespace Ufida.T.EAP.UIP.Tools
{
    public class ExportTableDataToSQL
    {
    }
}
