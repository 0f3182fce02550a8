// Stand-in for Ufida.T.SA.DTO.OperateType, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public enum OperateType
    {
        Delete,
        Update,
        Audit,
        UnAudit,
        Create
    }
}
