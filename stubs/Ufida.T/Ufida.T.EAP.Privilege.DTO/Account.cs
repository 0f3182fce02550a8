// Stand-in for Ufida.T.EAP.Privilege.DTO.Account: an account set as the rights pages see it.
namespace Ufida.T.EAP.Privilege.DTO
{
    public class Account
    {
    }
}
