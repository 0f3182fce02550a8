// Stand-in for Ufida.T.EAP.SystemObject.TongGrid.TableColumnGroupInfo: a grid's column group, the name under which the grid pages know Ufida.T.EAP.SystemObject.TableColumnGroupInfo (which derives from it).
namespace Ufida.T.EAP.SystemObject.TongGrid
{
    public class TableColumnGroupInfo
    {
    }
}
