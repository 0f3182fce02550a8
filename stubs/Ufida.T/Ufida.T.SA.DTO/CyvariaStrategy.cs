// Stand-in for Ufida.T.SA.DTO.CyvariaStrategy, which no part holds: a retail chain's own rules for free items on its
// deliveries; that chain's integration isn't here, so a delivery's free items stay as given.
using System;

namespace Ufida.T.SA.DTO
{
    public class CyvariaStrategy
    {
        public void ResloveFreeItem(object saleDeliveryDTO)
        {
        }
    }
}
