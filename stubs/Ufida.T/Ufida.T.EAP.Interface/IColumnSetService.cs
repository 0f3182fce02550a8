// Stand-in for Ufida.T.EAP.Interface.IColumnSetService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IColumnSetService
    {
        Ufida.T.EAP.Data.UFTable GetColumnSetSolutionTable(string p0, string strUserID, bool p2, string strDBAccount, int idSearchPlan);

        Ufida.T.EAP.Data.UFTable GetColumnSetSolutionTable(string p0, string strUserID, bool p2, string strDBAccount);

        void UpdateColumnSolutionAndColumnSetTable(Ufida.T.EAP.Data.UFTable ufTableGet, Ufida.T.EAP.Data.UFTable ufTable, string userName, string strDBAccount, int idSearchPlan);

        void UpdateColumnSolutionAndColumnSetTable(Ufida.T.EAP.Data.UFTable ufTableGet, Ufida.T.EAP.Data.UFTable ufTable, string userName, string strDBAccount);

        void UpdateDropDownGridColumnSetTable(Ufida.T.EAP.Data.UFTable uFTable, string strDBAccount);

        Ufida.T.EAP.Data.UFTable GetColumnSetTable(object p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode, bool p6, int idSearchPlan, string sourceVoucherType);

        void ClearColumnSetCache();

        Ufida.T.EAP.Data.UFTable GetColumnSetTable(string p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode, bool p6, int idSearchPlan);

        Ufida.T.EAP.Data.UFTable GetColumnSetTable(string p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode, object p6);

        Ufida.T.EAP.Data.UFTable GetColumnSetTable(string p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode);

        Ufida.T.EAP.Data.UFTable GetGridValidFieldsInfor(string empty, string strUserID, string p2, string empty2, string empty3, string strBussCode, bool p6, object idSearchPlan);

        Ufida.T.EAP.Data.UFTable GetGridValidFieldsInfor(string empty, string strUserID, string p2, string empty2, string empty3, string strBussCode, bool p6);

        Ufida.T.EAP.Data.UFTable GetGridValidFieldsInfor(string empty, string strUserID, string p2, string empty2, string empty3, string strBussCode, bool p6, string strSourceVoucherType, int idSearchPlan);

        bool GetColumnSetIsRearch(string p0, string strUserID);
    }
}
