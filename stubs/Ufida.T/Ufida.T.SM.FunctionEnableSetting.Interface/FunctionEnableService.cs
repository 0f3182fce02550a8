// Stand-in for the platform's function enabling service (IFunctionEnable): a new account set has no data yet, so no
// function's enabling period has changed ("FunPeriodChange" is never the state).
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.SM.FunctionEnableSetting.Interface
{
    public class FunctionEnableService : IFunctionEnable
    {
        public string GetDataStatus(AccInformationDTO function, int kind)
        {
            return string.Empty;
        }
    }
}
