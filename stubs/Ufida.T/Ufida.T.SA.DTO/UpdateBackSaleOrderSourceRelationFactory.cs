// Stand-in for Ufida.T.SA.DTO.UpdateBackSaleOrderSourceRelationFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class UpdateBackSaleOrderSourceRelationFactory
    {
        public static dynamic Instance { get; set; }
    }
}
