// Stand-in for Ufida.T.MP.DTO.IActualDemandAlgorithm, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface IActualDemandAlgorithm
    {
        void Distribute(Ufida.T.MP.BP.OpeationSku osku);
    }
}
