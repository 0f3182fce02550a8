// Stand-in for Ufida.T.MP.DTO.LabourPriceSettingDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class LabourPriceSettingDTO
    {
        public bool IsGetLabourPrice { get; set; }
        public Dictionary<string, IList<string>> LabourPrice { get; set; }
        public Dictionary<string, IList<string>> TypeOfLabourPriceSource { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
