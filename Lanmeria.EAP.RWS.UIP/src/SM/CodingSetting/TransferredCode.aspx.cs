/*
 * Edits the transaction-code mapping for each base-archive entry of a coding prefix. The tree
 * lists used prefixes, and each node value packs the prefix ID and its length as "id;length".
 * GetTransferred splits that value and returns a DataTable whose column names match the grid's
 * FieldNames. The grid lets only the transferred code be edited. Save reads the ID and code back
 * from each row and passes them to ChangeTransferredCode, reporting success as a bool.
 */
using System;
using System.Data;
using System.Collections.Generic;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.RequestResponse;
using Lanmeria.EAP.RWS.Base.Resources;
using Lanmeria.EAP.RWS.Base.Utils;
using Lanmeria.EAP.RWS.UIP.Resource;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Core.Exception;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SM.VoucherSetting.DTO;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using EAP_Page = Lanmeria.EAP.TSystem.Web.UI.Page;
using Ufida.T.EAP.DocCode;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.Aop;

namespace Lanmeria.EAP.RWS.UIP.SM.CodingSetting
{
    /// <summary>
    /// AjaxPro exposes the [AjaxMethod] members to script as "TransferredCode".
    /// </summary>
    [AjaxNamespace("TransferredCode")]
    public class TransferredCode : PageAspx
    {
        private readonly TongGrid gridTransferredCode;

        public TransferredCode()
        {
            // The grid is created in the constructor so Page_PreLoad can add its columns.
            // OnValueChange names the client handler invoked when a cell value changes.
            this.gridTransferredCode = new TongGrid
            {
                ID = "gridTransferredCode",
                Height = new Unit("322px"),
                ReadOnly = false,
                Width = new Unit("100%"),
                EnableViewState = true,
                OnValueChange = "OnValueChanged"
            };
        }

        /// <summary>
        /// Every FieldName here must equal a column name in the table built by GetTransferred, or
        /// that column shows nothing; Save reads two of these names back.
        /// </summary>
        protected override void Page_PreLoad()
        {
            #region 交易转基础档案对应关系
            // Hidden column that carries each row's record ID through to Save.
            TongColumn transferredId = new TongColumn
            {
                ColumnName = "transferredId",
                FieldName = "transferredId",
                Visible = false
            };
            this.gridTransferredCode.Columns.Add(transferredId);

            TongColumn basearchivename = new TongColumn
            {
                ColumnName = "basearchivename",
                FieldName = "basearchivename",
                HorizontalAlign = HorizontalAlign.Center,
                ReadOnly = true,
                Width = new Unit("150"),
                HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Basearchivename")//基础档案内容
            };
            this.gridTransferredCode.Columns.Add(basearchivename);

            TongColumn basearchivecode = new TongColumn
            {
                ColumnName = "basearchivecode",
                FieldName = "basearchivecode",
                HorizontalAlign = HorizontalAlign.Center,
                ReadOnly = true,
                Width = new Unit("150"),
                HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Basearchivecode")//基础档案编码
            };
            this.gridTransferredCode.Columns.Add(basearchivecode);

            // Shows the prefix length taken from the tree node; it is read-only because every row
            // holds the same value.
            TongColumn transLength = new TongColumn
            {
                ColumnName = "transLength",
                FieldName = "transLength",
                HorizontalAlign = HorizontalAlign.Center,
                ReadOnly = true,
                Width = new Unit("50"),
                HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_TransLength")//转换长度
            };
            this.gridTransferredCode.Columns.Add(transLength);

            // The only editable column; its contents return to Save as "transferredcode".
            Ufida.T.EAP.WebControls.Grid.TextBoxColumn transferredcode = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn
            {
                ColumnName = "transferredcode",
                FieldName = "transferredcode",
                HorizontalAlign = HorizontalAlign.Center,
                ReadOnly = false,
                Width = new Unit("150"),
                HeaderText = this.GetGlobalResourceObject("SM", "SM_VoucherCoding_Transferredcode")//交易类型编码
            };
            this.gridTransferredCode.Columns.Add(transferredcode);

            this.AddControls(this.gridTransferredCode);
            #endregion
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers control CSS on this page through a new BasePage instance.
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);

            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(TransferredCode));
        }
        
        /// <summary>
        /// The value argument is not read. codingType "voucher" lists prefixes used for "VC", and
        /// "baseInfo" lists those used for "AA".
        /// </summary>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value, string codingType)
        {
            List<TreeNodeInfo> returnList = new List<TreeNodeInfo>();
            IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;
            IList<CodingPrefixionDTO> itemList = null;
            if (codingType == "voucher")
            {
                itemList = voucherTypeService.getUsedPrefixion("VC");
            }
            else if (codingType == "baseInfo")
            {
                itemList = voucherTypeService.getUsedPrefixion("AA");
            }
            foreach (CodingPrefixionDTO item in itemList)
            {
                TreeNodeInfo treeNode = new TreeNodeInfo();
                // ID 12 with length 4 yields "12;4". A null ID leaves only ";4".
                treeNode.Value = item.ID?.ToString() + ";" + item.PrefixionLength.ToString();
                treeNode.Text = item.Name;
                treeNode.IsLeaf = true;
                returnList.Add(treeNode);
            }
            return returnList;
        }

        [AjaxMethod]
        public DataTable GetTransferred(string idAndLength)
        {
            // A value without ';' cannot be split into an ID and a length, so the method returns
            // null.
            if (string.IsNullOrEmpty(idAndLength)
                || idAndLength.IndexOf(';') < 0)
            {
                return null;
            }
            // "12;4" gives id "12" and length "4"; any parts after a second ';' are ignored.
            string[] paramers = idAndLength.Split(';');
            string id = paramers[0];
            string length = paramers[1];
            ITransferredCodeInfoService transferredCodeInfoService = ServiceFactory.getService() as ITransferredCodeInfoService;
            IList<TransferredCodeInfoDTO> list = transferredCodeInfoService.GetAllTransferredCodeItems(id);
            if (list==null)
            {
                // A null list from the service is passed on as null rather than as an empty table.
                return null;
            }
            DataTable tb = new DataTable();
            tb.Columns.Add("transferredId", typeof(string));
            tb.Columns.Add("basearchivename", typeof(string));
            tb.Columns.Add("basearchivecode", typeof(string));
            tb.Columns.Add("transLength", typeof(string));
            tb.Columns.Add("transferredcode", typeof(string));
            foreach(TransferredCodeInfoDTO dto in list)
            {
                // Values are added in column order. The same length string fills transLength on
                // every row.
                tb.Rows.Add(dto.ID, dto.BaseArchiveName, dto.BaseArchiveCode,length,dto.TransferredCode);                
            }
            return tb;
        }
        [AjaxMethod]
        public bool Save(DataTable dt)
        {
            DataTable goodTable = dt;
            // A null or empty table saves nothing and reports false.
            if (goodTable == null || goodTable.Rows.Count == 0)
            {
                return false;
            }
            IList<TransferredCodeInfoDTO> items = new List<TransferredCodeInfoDTO>();
            foreach (DataRow row in goodTable.Rows)
            {
                // Only transferredId and transferredcode are copied; other columns are ignored.
                if (row["transferredId"] != null)
                {
                    TransferredCodeInfoDTO dto = new TransferredCodeInfoDTO();
                    dto.ID = row["transferredId"];
                    dto.TransferredCode = row["transferredcode"].ToString();
                    items.Add(dto);
                }
            }
            // Any exception from the service is reduced to false, so the caller sees only success
            // or failure.
            try
            {
                ITransferredCodeInfoService transferredCodeInfoService = ServiceFactory.getService() as ITransferredCodeInfoService;
                transferredCodeInfoService.ChangeTransferredCode(items);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
