// Stand-in for the outsourcing highest price control (IOutSourcePriceControl), which no part holds: its password is the
// account set's highest price password (IAccountOptionService.IsValidOfHPPassword), as 005's purchase price control checks
// it; a password that isn't set passes no check. The outsourcing prices that the control weighs are not here.
using System;

namespace Ufida.T.OM.Interface
{
    public class OutSourcePriceControl : IOutSourcePriceControl
    {
        public void HighestPriceControlForGZQ(Ufida.T.EAP.Domains.DTO dto)
        {
            throw new NotImplementedException();
        }

        public void HighestPriceControl(Ufida.T.EAP.Domains.DTO dto, out Ufida.T.EAP.Data.UFTable rtnTable, out string sRtn)
        {
            throw new NotImplementedException();
        }

        /// <summary>True where the password is the highest price password set for the account set.</summary>
        public bool VerfiyHighestPricePassWord(string password)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().IsValidOfHPPassword(password);
        }
    }
}
