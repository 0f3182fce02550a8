// Stand-in for Ufida.T.EAP.Interface.IVoucherDesignService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.Interface
{
    public interface IVoucherDesignService
    {
        IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllVoucherTree(int p0, string p1);

        void UpdateVoucherTableInfo(object p0, string p1, object dynPropertyString);

        void UpdateTableColumnInfo(string p0, string p1, object width);

        void UpdateVoucherInfo(string p0, string p1, object dynPropertyString);

        void UpdateVoucherInfo(object tabInfo, object lbinfo);

        void UpdateLabelControlInfoDynProperty(List<Ufida.T.EAP.Aop.LabelControlInfo> lbinfo);

        void UpdatTableColumnInfoDynProperty(List<Ufida.T.EAP.SystemObject.TableColumnInfo> modifyTableColumnInfos);

        DataTable getAllVoucherTreeByNode(int p0, string empty, string value);

        void UpdateIsCanParticipatedInVchCode(string voucherName, List<Ufida.T.EAP.Aop.LabelControlInfo> lstLabelControlInfo);

        void AllUpdateTitleAndVisable(string dTOProp, string dtoName, string voucherName, string title);

        Ufida.T.EAP.Aop.FreeItemInfo GetFreeItemInfoByID(string p0);

        void ClearCurSession();

        Ufida.T.EAP.Data.UFTable GetFreeItemInfoListTable(int p0);

        void SaveFreeItems(IList<Ufida.T.EAP.Aop.FreeItemInfo> items, object p1);

        dynamic GetFreeItemInfoByName(string tablename);
    }
}
