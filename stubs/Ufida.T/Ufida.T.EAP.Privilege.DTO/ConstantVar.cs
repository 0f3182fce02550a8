// Stand-in for Ufida.T.EAP.Privilege.DTO.ConstantVar, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.DTO
{
    public class ConstantVar
    {
        public static object FinanceMultiOrganMenus { get; set; }
    }
}
