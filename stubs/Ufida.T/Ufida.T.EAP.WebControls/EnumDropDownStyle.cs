// Stand-in for Ufida.T.EAP.WebControls.EnumDropDownStyle: how a reference combo box drops down.
namespace Ufida.T.EAP.WebControls
{
    public enum EnumDropDownStyle
    {
        DropDownList,
        ComboBox,
        Combination,
        Floatable,
        None,
        日志样式,
        ListItemWrap
    }
}
