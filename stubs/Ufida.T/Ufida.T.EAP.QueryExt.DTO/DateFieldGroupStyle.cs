// Stand-in for Ufida.T.EAP.QueryExt.DTO.DateFieldGroupStyle: how a report groups a date field (no value is named by the files).
namespace Ufida.T.EAP.QueryExt.DTO
{
    public enum DateFieldGroupStyle
    {
    }
}
