// Stand-in for Ufida.T.AA.DTO.RoutePlanDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class RoutePlanDTO
    {
        public dynamic RoutePlanDetailDTOs { get; set; }

        public void SetFieldValue(string p0, bool isadditional)
        {
            throw new NotImplementedException();
        }

        public bool IsDisable { get; set; }
        public System.Collections.Generic.List<dynamic> RoutePlanCarDTOs { get; set; }
        public dynamic ID { get; set; }
    }
}
