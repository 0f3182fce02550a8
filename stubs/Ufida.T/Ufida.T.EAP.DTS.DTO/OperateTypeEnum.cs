// Stand-in for Ufida.T.EAP.DTS.DTO.OperateTypeEnum, which no part holds: the operation that an operate log records.
namespace Ufida.T.EAP.DTS.DTO
{
    public enum OperateTypeEnum
    {
        IMPORT,
        EXPORT,
        CANCEL,
        /// <summary>The export log page's name for EXPORT.</summary>
        Export = EXPORT
    }
}
