// Stand-in for Ufida.T.ARAP.Interface.IArapDetail, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ARAP.Interface
{
    public interface IArapDetail
    {
        void GetReceivePlanInfo(List<Ufida.T.ARAP.DTO.ReceivePlanInfo> plainList);
    }
}
