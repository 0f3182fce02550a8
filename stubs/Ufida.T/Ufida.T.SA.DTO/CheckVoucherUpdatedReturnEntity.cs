// Stand-in for Ufida.T.SA.DTO.CheckVoucherUpdatedReturnEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CheckVoucherUpdatedReturnEntity
    {
        public bool hasDeleted { get; set; }
        public bool hasUpdated { get; set; }
    }
}
