// Stand-in for Ufida.T.MP.DTO.SCMVoucherBaseDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMVoucherBaseDTO
    {
        public object ID { get; set; }

        public object GetFieldValue(string detailsName)
        {
            throw new NotImplementedException();
        }
    }
}
