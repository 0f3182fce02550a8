// Stand-in for Ufida.T.EAP.Privilege.DTO.ExceedMaxUserNumberException, which no part holds: written from its callers.

namespace Ufida.T.EAP.Privilege.DTO
{
    public class ExceedMaxUserNumberException : System.Exception
    {
    }
}
