// Stand-in for Ufida.T.SA.DTO.SetPromotionPriceProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SetPromotionPriceProcessor
    {
        public void Execute(object totalDto)
        {
            throw new NotImplementedException();
        }
    }
}
