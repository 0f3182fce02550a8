// Stand-in for Ufida.T.GL.DTO.MultiColumnSet.IGetMultiColumnSetControl, which no part holds: written from its callers.

namespace Ufida.T.GL.DTO.MultiColumnSet
{
    public interface IGetMultiColumnSetControl
    {
    }
}
