// Stand-in for Ufida.T.SA.DTO.Credit.CreditOccupancyFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class CreditOccupancyFactory
    {
        public static dynamic Instance { get; set; }
    }
}
