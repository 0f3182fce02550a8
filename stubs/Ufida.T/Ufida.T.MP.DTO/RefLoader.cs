// Stand-in for Ufida.T.MP.DTO.RefLoader, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class RefLoader
    {
        public void LoadVoucherGridRef(Ufida.T.EAP.SystemObject.TongGrid.TableInfo p0)
        {
            throw new NotImplementedException();
        }
    }
}
