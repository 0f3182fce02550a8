// Stand-in for Ufida.T.AA.DTO.CheckVoucherSelectInventoryClassSettingDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class CheckVoucherSelectInventoryClassSettingDTO
    {
        public object IDInventoryClass { get; set; }
    }
}
