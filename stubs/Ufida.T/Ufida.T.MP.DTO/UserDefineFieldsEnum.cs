// Stand-in for Ufida.T.MP.DTO.UserDefineFieldsEnum, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum UserDefineFieldsEnum
    {
        All,
        Value
    }
}
