// Stand-in for Ufida.T.SA.DTO.SearchParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SearchParam
    {
        public string CustomerCode { get; set; }
        public string CustomerId { get; set; }
    }
}
