// Stand-in for Ufida.T.SA.DTO.MBProjectAmount, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBProjectAmount
    {
        public string Key { get; set; }
        public decimal Value { get; set; }
    }
}
