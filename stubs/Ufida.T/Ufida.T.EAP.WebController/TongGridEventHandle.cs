// Stand-in for Ufida.T.EAP.WebController.TongGridEventHandle, which no part holds: what a grid helper calls once it has loaded its grid's table layout.
namespace Ufida.T.EAP.WebController
{
    public delegate void TongGridEventHandle(Ufida.T.EAP.WebControls.Grid.TongGrid grid, Ufida.T.EAP.SystemObject.TongGrid.TableInfo tableInfo);
}
