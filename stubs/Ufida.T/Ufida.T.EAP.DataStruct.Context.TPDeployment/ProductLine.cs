// Stand-in for Ufida.T.EAP.DataStruct.Context.TPDeployment.ProductLine: the product line that the server runs (Standard: none of the cloud lines).
namespace Ufida.T.EAP.DataStruct.Context.TPDeployment
{
    public enum ProductLine
    {
        Standard,
        Himalayan,
        TLanmeriaCare,
        Growup,
        aliyunLanmeria,
        DedicatedCloud,
        DedicatedCloudHost
    }
}
