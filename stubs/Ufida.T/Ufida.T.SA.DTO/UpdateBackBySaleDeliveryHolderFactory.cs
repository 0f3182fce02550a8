// Stand-in for Ufida.T.SA.DTO.UpdateBackBySaleDeliveryHolderFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class UpdateBackBySaleDeliveryHolderFactory
    {
        public static dynamic Instance { get; set; }
    }
}
