// Stand-in for Ufida.T.EAP.Domains.DTO: the base of the platform's entity DTOs, with their ID.
namespace Ufida.T.EAP.Domains
{
    public class DTO
    {
        public int ID { get; set; }
    }
}
