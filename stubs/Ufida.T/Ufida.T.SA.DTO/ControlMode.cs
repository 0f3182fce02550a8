// Stand-in for Ufida.T.SA.DTO.ControlMode, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public enum ControlMode
    {
        Tip,
        Password,
        Veto
    }
}
