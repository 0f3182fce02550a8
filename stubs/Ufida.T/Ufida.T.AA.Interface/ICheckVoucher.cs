// Stand-in for Ufida.T.AA.Interface.ICheckVoucher, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public interface ICheckVoucher
    {
        IList<Ufida.T.AA.DTO.CheckVoucherSelectInventoryClassSettingDTO> FindSelectedInventoryClassList(object idCheckVoucher);
    }
}
