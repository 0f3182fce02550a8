// Stand-in for Ufida.T.SA.DTO.SaleOrderContex, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderContex
    {
        public List<dynamic> templateInfo { get; set; }
        public string ShowTitle { get; set; }
    }
}
