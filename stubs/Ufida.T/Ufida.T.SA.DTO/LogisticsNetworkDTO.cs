// Stand-in for Ufida.T.SA.DTO.LogisticsNetworkDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class LogisticsNetworkDTO
    {
        public List<dynamic> SendInfoDTOs { get; set; }
        public dynamic ID { get; set; }
        public dynamic Name { get; set; }
    }
}
