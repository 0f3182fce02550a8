/*
 * Holds an original and a new account with their period data, plus a state string, as public
 * fields.
 */
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.CarryForward.DTO;

namespace Lanmeria.EAP.RWS.UIP.SM.PeriodCarryForward
{
    public class Paras
    {
        public AccountStruct orinalAccount;
        public PeriodDTO orinalPeriodDTO;
        public AccountStruct newAccount;
        public PeriodDTO newPeriodDTO;
        public string state;
    }
}
