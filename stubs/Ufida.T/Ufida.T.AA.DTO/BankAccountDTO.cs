// Stand-in for Ufida.T.AA.DTO.BankAccountDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class BankAccountDTO
    {
        public object ID { get; set; }
        public bool Disabled { get; set; }
        public dynamic Idcurrency { get; set; }
        public object Name { get; set; }
    }
}
