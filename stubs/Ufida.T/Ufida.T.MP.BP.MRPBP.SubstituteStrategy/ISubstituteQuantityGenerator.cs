// Stand-in for Ufida.T.MP.BP.MRPBP.SubstituteStrategy.ISubstituteQuantityGenerator, which no part holds: written from its callers.

namespace Ufida.T.MP.BP.MRPBP.SubstituteStrategy
{
    public interface ISubstituteQuantityGenerator
    {
    }
}
