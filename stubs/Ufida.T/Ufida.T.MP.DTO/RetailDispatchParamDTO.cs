// Stand-in for Ufida.T.MP.DTO.RetailDispatchParamDTO, which no part holds: written from its callers.
using System;

using Ufida.T.ST.DTO;

namespace Ufida.T.MP.DTO
{
    public class RetailDispatchParamDTO
    {
        public RDRecordDetailDTO DispatchDetail { get; set; }
    }
}
