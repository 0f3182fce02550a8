// Stand-in for Ufida.T.MP.DTO.IClosingQuantityGenerator, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public interface IClosingQuantityGenerator
    {
    }
}
