// Stand-in for Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable: the state of a function's enabling.
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.SM.FunctionEnableSetting.Interface
{
    public interface IFunctionEnable
    {
        string GetDataStatus(AccInformationDTO function, int kind);

        Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string empty, string p1);

        System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> FindListNoValidator();

        bool IsEnable(string p0);

        System.Collections.Generic.List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> FindList();

        void Updates(System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> functions);

        void ExcuteOptionsOperatorByFunction(System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> functions);

        void ExcuteOptionsSqlOperationByFunction(System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> functions);
    }
}
