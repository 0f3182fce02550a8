// Stand-in for Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType: how the product is deployed (Standard: on the customer's own server).
namespace Ufida.T.EAP.DataStruct.Context.TPDeployment
{
    public enum DeploymentType
    {
        Standard,
        Saas,
        PopTenant,
        DedicatedCloudHost,
        Cloud,
        YMS,
        PublicCloud,
        Midas,
        OnLine,
        SingleMachine,
        SAAS = Saas,
        SaaS = Saas
    }
}
