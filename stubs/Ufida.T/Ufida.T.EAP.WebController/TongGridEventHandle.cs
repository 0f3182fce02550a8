// Stand-in for Ufida.T.EAP.WebController.TongGridEventHandle, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebController
{
    public class TongGridEventHandle
    {
        public TongGridEventHandle()
        {
        }

        public TongGridEventHandle(System.Action<Ufida.T.EAP.WebControls.Grid.TongGrid, Ufida.T.EAP.SystemObject.TongGrid.TableInfo> gh_AfterLoadTableInfo)
        {
            throw new NotImplementedException();
        }
    }
}
