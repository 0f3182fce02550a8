// Stand-in for Ufida.T.SA.DTO.SCMCheckWareHouse, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckWareHouse
    {
        public SCMCheckWareHouse()
        {
        }

        public SCMCheckWareHouse(SaDetailDTO voucherDetailDto, string idVoucherType, string p2, string p3)
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckDisable()
        {
            throw new NotImplementedException();
        }

        public IList<System.Exception> CheckWareHouseNoHasposition()
        {
            throw new NotImplementedException();
        }
    }
}
