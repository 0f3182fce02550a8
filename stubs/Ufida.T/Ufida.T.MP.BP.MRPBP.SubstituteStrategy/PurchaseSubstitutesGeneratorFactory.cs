// Stand-in for Ufida.T.MP.BP.MRPBP.SubstituteStrategy.PurchaseSubstitutesGeneratorFactory, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.BP.MRPBP.SubstituteStrategy
{
    public class PurchaseSubstitutesGeneratorFactory
    {
        public static dynamic GetInstance(Ufida.T.MP.BP.OpeationSku osku, List<Ufida.T.MP.BP.OpeationSku> oskus, Ufida.T.MP.DTO.ITimeAqOption option)
        {
            throw new NotImplementedException();
        }
    }
}
