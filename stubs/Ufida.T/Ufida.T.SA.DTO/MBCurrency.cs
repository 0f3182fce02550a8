// Stand-in for Ufida.T.SA.DTO.MBCurrency, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBCurrency
    {
        public string Name { get; set; }
        public string Sign { get; set; }
    }
}
