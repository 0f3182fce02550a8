// Stand-in for Ufida.T.EAP.WebControls.Grid.ITongGridService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls.Grid
{
    public interface ITongGridService
    {
        Ufida.T.EAP.SystemObject.TongGrid.TableInfo GetTableInfo(string tableName);

        void SaveTableInfo(Ufida.T.EAP.SystemObject.TongGrid.TableInfo tableInfo, bool p1);
    }
}
