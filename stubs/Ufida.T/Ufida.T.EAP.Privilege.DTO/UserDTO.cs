// Stand-in for Ufida.T.EAP.Privilege.DTO.UserDTO: the user as the privilege DTOs see it; the user service's users
// (Ufida.T.EAP.Privilege.UserDTO) are of this kind, so that its callers' casts hold.
namespace Ufida.T.EAP.Privilege.DTO
{
    public class UserDTO : Ufida.T.EAP.Domains.DTO
    {
        public string ID { get; set; }

        public string IdMarketingOrgan { get; set; }

        public bool IsStoped { get; set; }

        public string PersionName { get; set; }

        public Ufida.T.AA.DTO.MarketingOrganDTO MarketingOrganDTO { get; set; }
    }
}
