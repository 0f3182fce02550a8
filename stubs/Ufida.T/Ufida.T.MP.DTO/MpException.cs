// Stand-in for Ufida.T.MP.DTO.MpException, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class MpException : System.Exception
    {
    }
}
