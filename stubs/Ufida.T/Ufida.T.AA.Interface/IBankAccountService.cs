// Stand-in for Ufida.T.AA.Interface.IBankAccountService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public interface IBankAccountService
    {
        List<dynamic> FindList(string p0, string p1);

        bool IsAuthById(string p0);

        Ufida.T.AA.DTO.BankAccountDTO FindFirst(out int recordCount, Ufida.T.AA.DTO.BankAccountDTO p1, object p2, int p3);
    }
}
