// Stand-in for Ufida.T.EAP.QueryExt.DTO.DepartmentLevAndClerkDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class DepartmentLevAndClerkDTO
    {
        public object ID { get; set; }
    }
}
