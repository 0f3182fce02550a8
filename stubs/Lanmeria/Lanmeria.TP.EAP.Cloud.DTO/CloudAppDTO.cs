// Stand-in for Lanmeria.TP.EAP.Cloud.DTO.CloudAppDTO, which no part holds: written from its callers.
using System;

namespace Lanmeria.TP.EAP.Cloud.DTO
{
    public class CloudAppDTO
    {
        public object OrgId { get; set; }
    }
}
