// Stand-in for Ufida.T.EAP.Interface.IReportPrint, which no part holds: written from its callers.

namespace Ufida.T.EAP.Interface
{
    public interface IReportPrint
    {
    }
}
