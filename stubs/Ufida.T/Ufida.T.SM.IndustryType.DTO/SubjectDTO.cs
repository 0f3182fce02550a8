// Stand-in for Ufida.T.SM.IndustryType.DTO.SubjectDTO: an account subject of a subject class.
namespace Ufida.T.SM.IndustryType.DTO
{
    public class SubjectDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
