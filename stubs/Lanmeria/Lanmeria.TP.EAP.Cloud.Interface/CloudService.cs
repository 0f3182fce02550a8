// Stand-in for the cloud's sign-in (ICloudService): a sign-in service is not rebuilt; no cloud can be reached, so no
// password is ever accepted.
using System;
using Lanmeria.TP.EAP.Cloud.DTO;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public class CloudService : ICloudService
    {
        public CloudUserTokenDTO GetTokenByPassword(string userName, string password, bool remember)
        {
            throw new InvalidOperationException("The cloud sign-in can't be reached.");
        }
    }
}
