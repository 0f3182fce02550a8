// Stand-in for Ufida.T.EAP.QueryExt.DTO.GroupedFieldType: the type of a report's grouping field (no value is named by the files).
namespace Ufida.T.EAP.QueryExt.DTO
{
    public enum GroupedFieldType
    {
    }
}
