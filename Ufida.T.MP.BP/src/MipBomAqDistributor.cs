/*
 * Walks every inventory line queried for one user and voucher type. For each line it walks the
 * SKUs, and for each SKU its operation SKUs, running the three-step quantity calculation on each
 * osku in list order. Available quantity carries from one osku to the next: the first opens with
 * the SKU's available quantity, and each later one opens with the previous osku's closing
 * quantity. Progress is written through UpdateStepProcess and results are saved per SKU with
 * UpdateOperationSkus. Processed entries are nulled to drop references. The code width for each
 * osku is stored in the SCMSystem cache under keyCache.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.DataStruct;
using System.IO;


namespace Ufida.T.MP.BP
{
    public class MipBomAqDistributor : IAvailableQualityDistributor
    {

        protected List<InventoryLine> inventoryLcLines;
        private CommonDAO dao = new CommonDAO();
        protected CommonAvailableOptionDTO option;
        protected string idUser;
        protected string voucherTypeCode;

        protected int genratedInventoryLcCount = 0;
        /// <summary>
        /// Number of digits used to zero-pad osku codes. oskuCount numbers oskus across all SKUs
        /// and lines handled by this instance, not per SKU.
        /// </summary>
        private int oskuTotalCount = 0;
        private int oskuCount = 0;

        private MipOskuDistributor oskuDistributor;

        private MpCommonProcessDTO process = null;

        protected string keyCache;

        private StreamWriter writer;

        public MipBomAqDistributor(String idUser, String voucherTypeCode, CommonAvailableOptionDTO option)
        {
            this.idUser = idUser;
            this.voucherTypeCode = voucherTypeCode;
            this.option = option;
            process = new MpCommonProcessDTO(idUser, voucherTypeCode);
            oskuDistributor = new MipOskuDistributor(option);       

            // The key combines voucher type code and user, so each such pair has its own
            // ResultCodeLength entry.
            keyCache = this.voucherTypeCode + idUser;
        }

        public void Distribute()
        {
            inventoryLcLines = dao.QueryInventoryLines(idUser, voucherTypeCode);

            // With no lines, no progress update is made and no cache entry is written.
            if (inventoryLcLines.Count == 0)
            {
                return;
            }

            // 初始化变量，获取分页码长度
            oskuTotalCount = (dao.CountByOsku(idUser, voucherTypeCode).ToString()).Length + 1;
            if (oskuTotalCount < 4) oskuTotalCount = 4;
            SCMSystem.SetCacheValue(keyCache, "ResultCodeLength", oskuTotalCount);

            //分布供需
            process.StatusFlag = 1;
            process.Step = 3;
            dao.UpdateStepProcess(process);

            int count = inventoryLcLines.Count;
            for (int i = 0; i < count; i++)
            {
                InventoryLine inventory = inventoryLcLines[i];
                Distribute(inventory);
                // Nulling the entry lets the processed line be collected during long runs. The
                // list Count is unchanged, so the progress message still reads the right total.
                inventoryLcLines[i] = null;
            }
        }

        protected void Distribute(InventoryLine inventoryLcLine)
        {
 
            genratedInventoryLcCount++;

            DateTime beginTime = System.DateTime.Now;

            // Progress text reads like "name,3/120": the running line counter over the total line
            // count.
            process.MessageTxt = inventoryLcLine.InventoryName + "," + genratedInventoryLcCount + "/" + inventoryLcLines.Count;
            dao.UpdateStepProcess(process);

            // SKUs are queried only when the line has none yet.
            if (inventoryLcLine.Skus == null || inventoryLcLine.Skus.Count == 0)
            {
                inventoryLcLine.Skus = dao.QuerySku(inventoryLcLine, idUser, voucherTypeCode);
            }

            foreach (Sku sku in inventoryLcLine.Skus) {
                Distribute(sku);             
            }

            // The line is saved and a timing record is added only when timing is enabled. The
            // record code suffix is the line counter padded to four digits, for example _0012.
            if (AlgorithmContext.IsWatchMrpPraTime)
            {
                dao.UpdateInventoryLine(inventoryLcLine);

                MpCommonStopWatchDTO sw = new MpCommonStopWatchDTO(idUser, voucherTypeCode);
                sw.Code = MrpPraStopWatchConst.CODE_003 + "_" + genratedInventoryLcCount.ToString().PadLeft(4, '0');
                sw.Name = "Distribute Inventory";
                sw.Memo = "Code:" + inventoryLcLine.InventoryCode;
                sw.StartTime = beginTime;
                sw.EndTime = System.DateTime.Now;

                dao.AddStopWatch(sw);

            }
        }

        protected void Distribute(Sku sku)       
        {
            // Operation SKUs are queried only when the list is null, while Aq is queried afresh on
            // every call.
            if (sku.OperationSkus == null)
            {
                sku.OperationSkus = dao.QueryOperationSkus(sku, idUser, voucherTypeCode);
            }

            sku.Aq = dao.QueryAq(sku);
            sku.AvailableQuantity = sku.Aq.Quantity;

            int sortNo = 1;

            for (int i = 0; i < sku.OperationSkus.Count; i++)
            {
                OpeationSku osku = sku.OperationSkus[i];
                osku.Sku = sku;
                osku.AvailableQuantity = sku.AvailableQuantity;
                // This must run after the previous osku has been distributed, because that osku's
                // ClosingQuantity is read here.
                osku.OpeningQuantity = getOpeningQuantity(sku, i);
                osku.OpeningQuantitytemp = osku.OpeningQuantity;
                ++oskuCount;

                Distribute(osku);

                // The width is read back from the cache for each osku. If the entry is missing or
                // not numeric, the width is 0 and the code is left unpadded.
                object resultCodeLength = SCMSystem.GetCacheValue(keyCache, "ResultCodeLength");

                int oskuTotalCountTemp = 0;
                if (resultCodeLength != null)
                {
                    int.TryParse(resultCodeLength.ToString(), out oskuTotalCountTemp);
                }

                osku.Code = oskuCount.ToString().PadLeft(oskuTotalCountTemp, '0');

                // SortNo numbers only oskus with non-zero gross demand, counting from 1 within
                // each SKU; the others keep their existing SortNo.
                if (osku.GrossDemand != 0)
                {
                    osku.SortNo = sortNo;
                    ++sortNo;
                }
            }
            // Saved in one call per SKU, after all of its oskus are computed.
            dao.UpdateOperationSkus(sku.OperationSkus);
            for (int i = 0; i < sku.OperationSkus.Count;i++ )
            {
                sku.OperationSkus[i] = null;
            }
            sku = null;                      
        }

        private Decimal? getOpeningQuantity(Sku sku, int index)
        {
            Decimal? result;
            if (index == 0) {
                // For index 0 this is the value just copied from sku.AvailableQuantity.
                result = sku.OperationSkus[0].AvailableQuantity;
            }  
            else{
                result = sku.OperationSkus[index-1].ClosingQuantity;
            }

            return result;
        }

        protected void Distribute(OpeationSku osku)
        {
            oskuDistributor.Distibute(osku);
        }       

     
    }
}
