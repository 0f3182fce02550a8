// Stand-in for Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO: a cloud user's access token.
namespace Lanmeria.TP.EAP.Cloud.DTO
{
    public class CloudUserTokenDTO
    {
        public string AccessToken { get; set; }

        public string CloudUserId { get; set; }
    }
}
