// Stand-in for Ufida.T.SM.Interface.ISystemRunTime: how the running system is deployed.
using Ufida.T.EAP.DataStruct.Context.TPDeployment;

namespace Ufida.T.SM.Interface
{
    public interface ISystemRunTime
    {
        DeploymentType GetDeploymentType();
    }
}
