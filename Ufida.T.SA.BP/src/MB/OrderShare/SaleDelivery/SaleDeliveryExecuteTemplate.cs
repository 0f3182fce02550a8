/*
 * Reads from the database which execute-state blocks are enabled for the sale delivery voucher,
 * and under what titles. GetShowTemplate returns the selected control names in CtlIndex order.
 * GetShowTitleTemplate returns a name-to-title map and also appends the names to the list it is
 * given. GetShowMiniProgramTemplate reads the items displayed for the mini program and renames
 * some of them to block names. The list and the map have the same shapes as TemplateInfo and
 * DicShowTilte on SaleDeliveryContex.
 */
using System.Collections.Generic;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.SM.Interface;
using System.Data;
using Ufida.T.EAP.OSS;
using Ufida.T.SM.VoucherSetting.Interface;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    public class SaleDeliveryExecuteTemplate
    {
        public IList<string> GetShowTemplate()
        {
            IProductBuildInfo productBuildInfo = (ServiceFactory.getService() as IBuildInfo).GetProductBuildInfo();
            string productFlag = productBuildInfo.ProductFlag;

            IList<string> stateList = new List<string>();
            // Selects the controls that are marked selected on the SaleDeliveryExecuteState tab of
            // the SaleDelivery mobile voucher. Ordering by CtlIndex makes the list follow the
            // configured display order.
            string sql = @"select Name from eap_MBVoucherControls where 
             MBVoucherID in
            (select id from eap_MBVoucher where name in ('SaleDelivery'))  and MBTabID in (
            select id from eap_MBVoucherTab where  MBVoucherID in 
            (select id from eap_MBVoucher where name in ('SaleDelivery'))
            and name = 'SaleDeliveryExecuteState') and IsSelected = '1' order by CtlIndex";

            DataTable ecuteData = DBSessionFactory.getDBSession().findDataTable(sql);
            foreach (DataRow dataRow in ecuteData.Rows)
            {
                stateList.Add(dataRow["Name"].ToString());
            }
            return stateList;
        }

        public Dictionary<string, string> GetShowTitleTemplate(IList<string> stateList)
        {
            IProductBuildInfo productBuildInfo = (ServiceFactory.getService() as IBuildInfo).GetProductBuildInfo();
            string productFlag = productBuildInfo.ProductFlag;

            Dictionary< string, string> dict = new Dictionary<string, string>();
            // Uses the same filter and order as GetShowTemplate, and also returns the ShowTitle
            // column.
            string sql = @"select Name,ShowTitle from eap_MBVoucherControls where 
             MBVoucherID in
            (select id from eap_MBVoucher where name in ('SaleDelivery'))  and MBTabID in (
            select id from eap_MBVoucherTab where  MBVoucherID in 
            (select id from eap_MBVoucher where name in ('SaleDelivery'))
            and name = 'SaleDeliveryExecuteState') and IsSelected = '1' order by CtlIndex";
            DataTable ecuteData = DBSessionFactory.getDBSession().findDataTable(sql);
            foreach (DataRow dataRow in ecuteData.Rows)
            {
                // Names are the keys, so two selected rows with the same Name make Add throw.
                dict.Add(dataRow["Name"].ToString(),dataRow["ShowTitle"].ToString());
            }
            // Appends the same names to the caller's list in the same order, so one call yields
            // both the list and the map. The list passed in must be non-null and writable.
            foreach (DataRow dataRow in ecuteData.Rows)
            {
                stateList.Add(dataRow["Name"].ToString());
            }
            return dict;
        }

        #region 发货单小程序模板获取方法
        /// <summary>
        /// 获取小程序模板方法
        /// </summary>
        public IList<string> GetShowMiniProgramTemplate()
        {
            // Reads the items flagged display=1 under the SA04 display solution whose searchName
            // is SaledeliveryTemplate.
            string sql = @"select [Name] from scm_ViewModelExecutedInfo

where idViewModelDisplaySolution in (select ID from scm_ViewModelDisplaySolution
where code='SA04' and searchName='SaledeliveryTemplate') and  display=1";
            DataTable stateData = DBSessionFactory.getDBSession().findDataTable(sql);
            IList<string> stateList = new List<string>();
            foreach (DataRow dataRow in stateData.Rows)
            {
                // Four item names are renamed to block names, e.g. a row named DispatchInfo adds
                // SaleOutInfo and SettleInfo adds ReceiveInfo. Any other name is added unchanged.
                if (dataRow["Name"].ToString() == "SettleInfo")
                { stateList.Add("ReceiveInfo"); }
                else if (dataRow["Name"].ToString() == "DispatchInfo")
                { stateList.Add("SaleOutInfo"); }
                else if (dataRow["Name"].ToString() == "SaleInvoiceInfo")
                { stateList.Add("InvoiceInfo"); }
                else if (dataRow["Name"].ToString() == "PUInfo")
                { stateList.Add("PurchaseInfo"); }
                else
                {
                    stateList.Add(dataRow["Name"].ToString());
                }

            }

            return stateList;
        }
        #endregion 
    }
}
