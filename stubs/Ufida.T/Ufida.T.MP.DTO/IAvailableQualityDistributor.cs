// Stand-in for Ufida.T.MP.DTO.IAvailableQualityDistributor, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface IAvailableQualityDistributor
    {
        void Distribute();
    }
}
