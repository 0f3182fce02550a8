// Stand-in for Ufida.T.EAP.Interface.IMBVoucherDesignService, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Interface
{
    public interface IMBVoucherDesignService
    {
        DataTable GetAllMBVoucherTreeByNode(string empty, string value, bool isMbVoucher);

        DataTable GetGridShowTitleSetting(string parametervalue);

        DataTable GetMBVouGroupDT(string sourceName, string parameterValue, bool ishead);

        dynamic GetMBVouInfo(string sourceName);

        Ufida.T.EAP.Aop.MBColumnSetSolutionDTO GetMBColSolDTO(string sourceName);

        DataTable GetColumnSets(string solName, string type);

        DataTable GetSearchItems(string searchName);

        DataTable GetMBVouCtrls(string mbVoucherName, string type, bool hasGroup);

        DataTable GetMBVouTableCols(string mbVoucherName, string mbTableName, bool hasGroup);

        void SaveMBColSolDTO(string mbColSolName, DataTable newCol, string separator, bool mustSelect);

        void SaveMBPrintColSolDTO(string mbColSolName, DataTable newCol, string printParas);

        void SaveMBVouCtrls(DataTable newCol, bool mustSelect, string parameterValue, string sourceName);

        void SaveMBVouTableCols(DataTable newCol, bool mustSelect, string parameterValue, string sourceName);

        void SaveColSolDTO(DataTable newCol, string parameterName, string sourceName, bool mustSelect);

        void SaveSearchItems(string searchName, DataTable newCol);

        bool IsMustSelect(string parameterName, string parameterValue, string sourceName);

        DataTable GetMbPrintParas(string sourceName);
    }
}
