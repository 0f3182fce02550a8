// Stand-in for Ufida.T.EAP.Interface.IVoucherService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IVoucherService
    {
        void Caculate(string p0, object praVoucher);

        void DataCheck(string p0, object dto);

        Ufida.T.EAP.SystemObject.TableInfo GetTableInfo(string voucherName, string voucherTableName);

        Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string vname);

        dynamic GetLabelControlInfo(string p0, string p1);

        void SetShowSysField(string p0, string prefixionName, bool p2);

        bool CopyVoucherInfoToNewVoucher(Ufida.T.EAP.SystemObject.VoucherInfo info, string newTitleName);

        bool IsVoucherTitleExist(string voucherTitle);

        System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllVoucher(int p0, string empty);

        void CheckExpression(string vouchername, string exp, out string isValid);

        System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllFromVoucherTree(string fieldName, int p1);

        System.Collections.Generic.Dictionary<string, string> GetVoucherFormulaFieldTitleDic(string strVoucherName, string strDTOName, string strTabName, string strmethodAliName, string strFieldName);

        void SaveVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo);

        void SetGridDownInternal(string voucherName, bool isdownInternal);

        void UpdateVoucherTitle(string voucherName, string voucherTitle);

        bool DropVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo p0);

        bool IsDownInternal(string voucherName);

        bool GetIsFieldCanSetFormula(string voucherName, string tabName, string methodAliName, string fieldName);

        System.Collections.Generic.Dictionary<string, object> GetFieldFormula(string voucherName, string tabName, string fieldName);

        bool SetFieldFormula(string json);

        void SetTabVisible(object p0, bool p1);

        void SetTabTitle(object p0, string p1);

        void SetTableVisible(object p0, bool p1);

        void SetTableTitle(object p0, string p1);

        bool IsSupportMultiSearchPlan(string bizCode);

        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo>> GetGridButtonsInfo(string p0, string p1, string userID, bool p3);

        void SaveDefaultValue(string p0, string controlID, string newValue);

        string GetDefaultValue(string p0, string controlID);

        Ufida.T.EAP.SystemObject.VoucherInfo getSimpleVoucherInfo(object p0);

        string getVoucherNameById(object c);

        void CalculateQuantity(string p0, object saleOrderDTO, bool p2);

        void Caculate(string p0, Ufida.T.SA.DTO.SaleQuotationDTO saleQuotationDTO, bool p2);

        System.Collections.Generic.Dictionary<string, string> getSelectFieldsForExportTemplate(string p0);

        void Caculate(string p0, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, bool p2);

        void Caculate(string p0, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, bool p2);

        void DataCheck(Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo, Ufida.T.SA.DTO.SADTO dTO, int p2, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dic, bool p4);
    }
}
