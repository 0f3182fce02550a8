// Stand-in for Lanmeria.TP.EAP.Cloud.Interface.ICloudService: the cloud's sign-in.
using Lanmeria.TP.EAP.Cloud.DTO;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public interface ICloudService
    {
        CloudUserTokenDTO GetTokenByPassword(string userName, string password, bool remember);
    }
}
