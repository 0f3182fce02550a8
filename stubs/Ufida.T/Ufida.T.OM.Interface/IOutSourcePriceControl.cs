// Stand-in for Ufida.T.OM.Interface.IOutSourcePriceControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.OM.Interface
{
    public interface IOutSourcePriceControl
    {
        void HighestPriceControlForGZQ(Ufida.T.EAP.Domains.DTO dto);

        void HighestPriceControl(Ufida.T.EAP.Domains.DTO dto, out Ufida.T.EAP.Data.UFTable rtnTable, out string sRtn);

        bool VerfiyHighestPricePassWord(string password);
    }
}
