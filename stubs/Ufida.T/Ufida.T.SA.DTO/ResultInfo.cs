// Stand-in for Ufida.T.SA.DTO.ResultInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ResultInfo
    {
        public string IsSuccess { get; set; }
        public string Remark { get; set; }
    }
}
