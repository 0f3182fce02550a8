// Stand-in for Ufida.T.SA.DTO.SaleControlParameterDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleControlParameterDTO
    {
        public bool IsPassed { get; set; }
        public string ErrorMessage { get; set; }
        public ControlMode ControlMode { get; set; }

        public dynamic GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
