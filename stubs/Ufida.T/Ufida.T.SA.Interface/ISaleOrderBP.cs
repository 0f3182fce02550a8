// Stand-in for Ufida.T.SA.Interface.ISaleOrderBP, which no part holds: written from its callers.

namespace Ufida.T.SA.Interface
{
    public interface ISaleOrderBP
    {
    }
}
