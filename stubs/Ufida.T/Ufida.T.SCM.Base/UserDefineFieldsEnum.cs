// Stand-in for Ufida.T.SCM.Base.UserDefineFieldsEnum, which no part holds: written from its callers.

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.Base
{
    public enum UserDefineFieldsEnum
    {
        All,
        Value,
        ALL,
        Public,
        Normal
    }
}
