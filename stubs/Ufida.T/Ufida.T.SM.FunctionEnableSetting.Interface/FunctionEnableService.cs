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

        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string empty, string p1)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> FindListNoValidator()
        {
            throw new System.NotImplementedException();
        }

        public bool IsEnable(string p0)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> FindList()
        {
            throw new System.NotImplementedException();
        }
    }
}
