// Stand-in for Ufida.T.EAP.Privilege.Interface.IB2BWarehouse, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IB2BWarehouse
    {
        DataTable GetUploadedDataSource();
    }
}
