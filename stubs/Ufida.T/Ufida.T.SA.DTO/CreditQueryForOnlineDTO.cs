// Stand-in for Ufida.T.SA.DTO.CreditQueryForOnlineDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CreditQueryForOnlineDTO
    {
        public Ufida.T.SA.DTO.Credit.CreditQueryMode CreditQueryMode { get; set; }
        public object IdCustomer { get; set; }
        public dynamic Customer { get; set; }
        public object IdClerk { get; set; }
        public dynamic Clerk { get; set; }
    }
}
