// Stand-in for Ufida.T.MP.DTO.IGrossDemandAlgorithm, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface IGrossDemandAlgorithm
    {
        void Distribute(Ufida.T.MP.BP.OpeationSku osku);
    }
}
