// Stand-in for Ufida.T.EAP.Print.Print4NetPages.BillOnePrintTask, which no part holds: written from its callers.

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class BillOnePrintTask
    {
    }
}
