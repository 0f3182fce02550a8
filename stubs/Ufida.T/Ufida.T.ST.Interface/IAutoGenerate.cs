// Stand-in for Ufida.T.ST.Interface.IAutoGenerate, which no part holds: written from its callers.

namespace Ufida.T.ST.Interface
{
    public interface IAutoGenerate
    {
    }
}
