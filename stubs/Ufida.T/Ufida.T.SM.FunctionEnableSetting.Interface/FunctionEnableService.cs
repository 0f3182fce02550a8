// Stand-in for the platform's function enabling service (IFunctionEnable): a new account set has no data yet, so no
// function's enabling period has changed ("FunPeriodChange" is never the state).
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.SM.FunctionEnableSetting.Interface
{
    public class FunctionEnableService : IFunctionEnable
    {
        // The names of the functions whose enabling was saved (Updates); their values are the account options of those names.
        private readonly System.Collections.Generic.List<string> functionNames = new System.Collections.Generic.List<string>();

        public string GetDataStatus(AccInformationDTO function, int kind)
        {
            return string.Empty;
        }

        /// <summary>The enabling of the function of the name (StdAccount, Ledger): the account option of that name, with its
        /// value "1" and its period where the function is enabled; a function whose option isn't set is not enabled ("0").</summary>
        public Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetAccountInfo(string empty, string p1)
        {
            var options = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
            return (options != null ? options.GetAccountInfo(empty, p1) : null) ?? new AccInformationDTO { SysID = empty, Name = p1, Value = "0" };
        }

        /// <summary>The functions whose enabling was saved, each with its value now (starts empty).</summary>
        public System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> FindListNoValidator()
        {
            return FindList();
        }

        public bool IsEnable(string p0)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> FindList()
        {
            lock (functionNames)
            {
                return functionNames.ConvertAll(name => GetAccountInfo(null, name));
            }
        }

        /// <summary>Saves the functions' enabling as the account options of their names.</summary>
        public void Updates(System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> functions)
        {
            var options = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>();
            lock (functionNames)
            {
                foreach (AccInformationDTO function in functions)
                {
                    options.Update(function);
                    if (!functionNames.Contains(function.Name))
                    {
                        functionNames.Add(function.Name);
                    }
                }
            }
        }

        /// <summary>Runs the option operators that enabling the functions sets off: they belong to the option engine, which keeps
        /// none here (OptExpressionService), so none runs.</summary>
        public void ExcuteOptionsOperatorByFunction(System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> functions)
        {
        }

        /// <summary>Runs the SQL scripts that enabling the functions sets off: the product's scripts aren't here, so none runs.</summary>
        public void ExcuteOptionsSqlOperationByFunction(System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> functions)
        {
        }
    }
}
