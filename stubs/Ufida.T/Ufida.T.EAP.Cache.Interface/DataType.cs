// Stand-in for Ufida.T.EAP.Cache.Interface.DataType: the kinds of cached value.
namespace Ufida.T.EAP.Cache.Interface
{
    public enum DataType
    {
        Normal,
        UserInfo,
        UserDefine,
        EAPFormula,
        DTO,
        Object,
        Inner,
        DataTable,
        Attach,
        String,
        Entity
    }
}
