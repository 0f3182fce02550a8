// Stand-in for Ufida.T.SA.DTO.DistributionMultiDriverDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class DistributionMultiDriverDTO
    {
        public dynamic IdTransDriver { get; set; }
        public dynamic IdTransVehicle { get; set; }
        public dynamic IdSaleOrderDTO { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
    }
}
