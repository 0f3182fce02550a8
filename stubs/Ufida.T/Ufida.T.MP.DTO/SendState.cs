// Stand-in for Ufida.T.MP.DTO.SendState, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum SendState
    {
        Submit,
        UnSubmit,
        Generate
    }
}
