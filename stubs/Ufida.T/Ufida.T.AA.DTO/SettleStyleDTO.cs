// Stand-in for Ufida.T.AA.DTO.SettleStyleDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class SettleStyleDTO
    {
        public bool Disabled { get; set; }
        public BankAccountDTO BankAccount { get; set; }
        public string ID { get; set; }
        public object Code { get; set; }
    }
}
