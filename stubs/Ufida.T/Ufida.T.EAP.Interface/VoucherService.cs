// Stand-in for the platform's voucher service (IVoucherService): the defaults that a page saves, kept in memory by group
// and control; the voucher designer's other members are not rebuilt.
using System;
using System.Collections.Concurrent;

namespace Ufida.T.EAP.Interface
{
    public class VoucherService : IVoucherService
    {
        private readonly ConcurrentDictionary<string, string> defaults = new ConcurrentDictionary<string, string>();

        public void Caculate(string p0, object praVoucher)
        {
            throw new NotImplementedException();
        }

        public void DataCheck(string p0, object dto)
        {
            // The voucher designer's field rules (required, non-zero) are not rebuilt: none refuses a voucher here.
        }

        public Ufida.T.EAP.SystemObject.TableInfo GetTableInfo(string voucherName, string voucherTableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher's layout, as VoucherHelper reads it (null where none is shipped).</summary>
        public Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string vname)
        {
            return Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(vname);
        }

        public dynamic GetLabelControlInfo(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SetShowSysField(string p0, string prefixionName, bool p2)
        {
            throw new NotImplementedException();
        }

        public bool CopyVoucherInfoToNewVoucher(Ufida.T.EAP.SystemObject.VoucherInfo info, string newTitleName)
        {
            throw new NotImplementedException();
        }

        public bool IsVoucherTitleExist(string voucherTitle)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllVoucher(int p0, string empty)
        {
            throw new NotImplementedException();
        }

        public void CheckExpression(string vouchername, string exp, out string isValid)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllFromVoucherTree(string fieldName, int p1)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> GetVoucherFormulaFieldTitleDic(string strVoucherName, string strDTOName, string strTabName, string strmethodAliName, string strFieldName)
        {
            throw new NotImplementedException();
        }

        public void SaveVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            throw new NotImplementedException();
        }

        public void SetGridDownInternal(string voucherName, bool isdownInternal)
        {
            throw new NotImplementedException();
        }

        public void UpdateVoucherTitle(string voucherName, string voucherTitle)
        {
            throw new NotImplementedException();
        }

        public bool DropVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo p0)
        {
            throw new NotImplementedException();
        }

        public bool IsDownInternal(string voucherName)
        {
            throw new NotImplementedException();
        }

        public bool GetIsFieldCanSetFormula(string voucherName, string tabName, string methodAliName, string fieldName)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, object> GetFieldFormula(string voucherName, string tabName, string fieldName)
        {
            throw new NotImplementedException();
        }

        public bool SetFieldFormula(string json)
        {
            throw new NotImplementedException();
        }

        public void SetTabVisible(object p0, bool p1)
        {
            throw new NotImplementedException();
        }

        public void SetTabTitle(object p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SetTableVisible(object p0, bool p1)
        {
            throw new NotImplementedException();
        }

        public void SetTableTitle(object p0, string p1)
        {
            throw new NotImplementedException();
        }

        public bool IsSupportMultiSearchPlan(string bizCode)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo>> GetGridButtonsInfo(string p0, string p1, string userID, bool p3)
        {
            throw new NotImplementedException();
        }

        public void SaveDefaultValue(string group, string controlID, string newValue)
        {
            defaults[group + "/" + controlID] = newValue;
        }

        public string GetDefaultValue(string group, string controlID)
        {
            string value;
            return defaults.TryGetValue(group + "/" + controlID, out value) ? value : null;
        }

        public Ufida.T.EAP.SystemObject.VoucherInfo getSimpleVoucherInfo(object p0)
        {
            throw new NotImplementedException();
        }

        public string getVoucherNameById(object c)
        {
            throw new NotImplementedException();
        }

        public void CalculateQuantity(string p0, object saleOrderDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public void Caculate(string p0, Ufida.T.SA.DTO.SaleQuotationDTO saleQuotationDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> getSelectFieldsForExportTemplate(string p0)
        {
            throw new NotImplementedException();
        }

        public void Caculate(string p0, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public void Caculate(string p0, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public void DataCheck(Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo, Ufida.T.SA.DTO.SADTO dTO, int p2, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dic, bool p4)
        {
            throw new NotImplementedException();
        }
    }
}
