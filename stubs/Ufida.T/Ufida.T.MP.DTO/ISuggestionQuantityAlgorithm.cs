// Stand-in for Ufida.T.MP.DTO.ISuggestionQuantityAlgorithm, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface ISuggestionQuantityAlgorithm
    {
        void Distribute(Ufida.T.MP.BP.OpeationSku osku);
    }
}
