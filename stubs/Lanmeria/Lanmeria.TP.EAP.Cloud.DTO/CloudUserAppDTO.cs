// Stand-in for Lanmeria.TP.EAP.Cloud.DTO.CloudUserAppDTO, which no part holds: written from its callers.
using System;

namespace Lanmeria.TP.EAP.Cloud.DTO
{
    public class CloudUserAppDTO
    {
        public dynamic AuthStateEnum { get; set; }
    }
}
