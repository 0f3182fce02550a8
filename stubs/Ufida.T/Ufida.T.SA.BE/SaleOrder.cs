// Stand-in for Ufida.T.SA.BE.SaleOrder, which no part holds: written from its callers.

namespace Ufida.T.SA.BE
{
    public class SaleOrder
    {
    }
}
