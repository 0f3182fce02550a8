// Stand-in for Ufida.T.GL.Interface.IGetCashierInfoControl, which no part holds: written from its callers.

namespace Ufida.T.GL.Interface
{
    public interface IGetCashierInfoControl
    {
    }
}
