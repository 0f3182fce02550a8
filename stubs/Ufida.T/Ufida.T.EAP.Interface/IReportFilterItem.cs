// Stand-in for Ufida.T.EAP.Interface.IReportFilterItem, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Interface
{
    public interface IReportFilterItem
    {
        DataTable GetReportFilterItems(string planID);
    }
}
