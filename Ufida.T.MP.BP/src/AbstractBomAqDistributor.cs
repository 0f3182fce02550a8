/*
 * Plans material requirements one inventory line at a time. Distribute loads the lines from the
 * DAO and handles a line only when no operation row under it has a parent that is still
 * uncomputed. Lines that fail this check go to a sorted suspended list, which is retried before
 * each new line and drained at the end. For each line it loads the SKUs, then each SKU's operation
 * rows. It orders the rows by demanding date and seeds the first row's opening quantity from the
 * live or current available quantity; each later row opens with the previous row's closing. In MRP
 * mode, dates and suggestion types are set first, and sort numbers and live quantities go through
 * the live-variable DAO. QueryInventory caches inventory attributes by id for the suggestion-type
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.Process.Base.Service;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Data;
using Ufida.T.AA.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.ErrorInfo;

using Ufida.T.SCM.Base;
using Ufida.T.MP.DTO;
namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The per-row arithmetic sits in the virtual Distribute(OpeationSku), which by default hands
    /// each row to OskuDistributor. This class orders the work and chains quantities from row to
    /// row.
    /// </summary>
    public abstract class AbstractBomAqDistributor : IAvailableQualityDistributor
    {
        /// <summary>
        /// Lines loaded by Distribute. Entries are set to default once handled, but the list's
        /// Count stays the same, so it still serves as the total in the progress text.
        /// </summary>
        protected List<InventoryLine> inventoryLcLines;

        protected ITimeAqOption option;
        protected IMrpPraVoucher mrpPraVoucher;

        /// <summary>
        /// Counts every line distributed, whether from the main loop or from the suspended list. It
        /// is the numerator of the progress text and the suffix of stopwatch codes.
        /// </summary>
        protected int genratedInventoryLcCount = default(int);
        /// <summary>
        /// Width used to zero-pad row codes: the number of digits in the row count plus one, with a
        /// minimum of 4. Example: a count of 12345 gives 5 + 1 = 6, and a count of 7 gives 2,
        /// raised to 4.
        /// </summary>
        private int oskuTotalCount = default(int);
        /// <summary>
        /// A running counter across all SKUs of the run, so each row gets a distinct code.
        /// </summary>
        private int oskuCount = default(int);

        private MrpPraDistibuteDAO _MrpPraDistibuteDAO;

        /// <summary>
        /// Created on first use from option. The constructor sets option before anything can reach
        /// this property.
        /// </summary>
        public MrpPraDistibuteDAO dao
        {
            get
            {
                if (_MrpPraDistibuteDAO == null)
                {
                    _MrpPraDistibuteDAO = new MrpPraDistibuteDAO(option);
                }
                return _MrpPraDistibuteDAO;
            }
        }

        private MRPLiveVariableDAO _liveVariableDAO;

        public MRPLiveVariableDAO liveDao
        {
            get
            {
                if (_liveVariableDAO == null)
                {
                    _liveVariableDAO = new MRPLiveVariableDAO();
                }
                return _liveVariableDAO;
            }
        }

        private QueryInventory _QueryInventory;

        private QueryInventory QueryInventory
        {
            get
            {
                if (_QueryInventory == null)
                {
                    _QueryInventory = new QueryInventory();
                }
                return _QueryInventory;
            }
        }

        /// <summary>
        /// Read from SCMOption once per instance on first use, then cached. The outsourcing flag
        /// below works the same way.
        /// </summary>
        private bool? _enableManufacture;

        private bool EnableManufacture
        {
            get
            {
                if (!_enableManufacture.HasValue)
                {
                    _enableManufacture = SCMOption.Manufacture();
                }
                return _enableManufacture.Value;
            }
        }

        private bool? _enableOutSource;

        private bool EnableOutSource
        {
            get
            {
                if (!_enableOutSource.HasValue)
                {
                    _enableOutSource = SCMOption.OutSource();
                }
                return _enableOutSource.Value;
            }
        }


        private GetServiceAdapter _GetServiceAdapter;

        protected GetServiceAdapter GetServiceAdapter
        {
            get
            {
                if (_GetServiceAdapter == null)
                {
                    _GetServiceAdapter = new GetServiceAdapter();
                }
                return _GetServiceAdapter;
            }
        }

        /// <summary>
        /// Lines held back because a parent row was not yet computed. The list is kept sorted with
        /// InventoryLineComparer, so retries follow that order.
        /// </summary>
        protected List<InventoryLine> suspendInventoryLcLines = new List<InventoryLine>();

        /// <summary>
        /// Enum item ids for the MRPSuggestionType codes, resolved once in the constructor and
        /// compared against parent rows' types.
        /// </summary>
        private int SuggestionTypeMp;
        private int SuggestionTypeOm;
        private int SuggestionTypePu;
        private int SuggestionTypeMPVirtualitem;
        private int SuggestionTypeOMVirtualitem;

        private OskuDistributor oskuDistributor;

        /// <summary>
        /// Progress record written through the DAO after each distributed line. Distribute replaces
        /// it at the start of each run.
        /// </summary>
        private StepMessageDTO stepMessage = new StepMessageDTO();

        private bool isMrp = false;
        /// <summary>
        /// Sets MRP mode when the option's voucher type equals the MRP voucher type. Both ids are
        /// compared as strings, so differing numeric types still match.
        /// </summary>
        public AbstractBomAqDistributor(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
        {
            this.mrpPraVoucher = mrpPraVoucher;
            this.option = option;
            this.isMrp = false;
            if (Convert.ToString(Ufida.T.BAP.Base.BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                this.isMrp = true;
            }
            // Each of these lookups goes through the enum service when the instance is built,
            // before any distribution starts.
            SuggestionTypeMp = Convert.ToInt32(GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "MP").Id);
            SuggestionTypeOm = Convert.ToInt32(GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "OM").Id);
            SuggestionTypePu = Convert.ToInt32(GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "PU").Id);
            SuggestionTypeMPVirtualitem = Convert.ToInt32(GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "MPVirtualitem").Id);
            SuggestionTypeOMVirtualitem = Convert.ToInt32(GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "OMVirtualitem").Id);

            oskuDistributor = new OskuDistributor(option);
        }



        public virtual void Distribute()
        {
            List<InventoryLine> inventoryLcs = dao.QueryInventoryLines();
            List<InventoryLine> rLine = new List<InventoryLine>();
            if (inventoryLcs.Count == 0)
            {
                return;
            }

            // Example: CountByOsku returning 850 gives "850".Length + 1 = 4. A result of 123456
            // gives 7.
            this.oskuTotalCount = dao.CountByOsku().ToString().Length + 1;
            if (this.oskuTotalCount < 4)
            {
                this.oskuTotalCount = 4;
            }
            // Shared through AlgorithmContext, so every row code padded later uses this width.
            AlgorithmContext.ResultCodeLength = oskuTotalCount;
            stepMessage = new StepMessageDTO();
            stepMessage.StatusFlag = 1;
            stepMessage.IsMRP = this.isMrp == true ? 1 : 0;
            stepMessage.Step = 3;

            this.inventoryLcLines = inventoryLcs;

            int countinventoryLc = inventoryLcLines.Count;
            int commitSessionNum = 0;
            for (int i = 0; i < countinventoryLc; i++)
            {
                InventoryLine inventoryLcLine = inventoryLcLines[i];
                commitSessionNum = commitSessionNum + 1;
                // Before each new line, suspended lines are re-checked, because earlier work may
                // have computed their parents. Ready ones are distributed and collected, then
                // removed in a separate loop, since removing from the list inside its own foreach
                // would throw.
                foreach (InventoryLine line in suspendInventoryLcLines)
                {
                    if (DistributeValdiate(line))
                    {
                        Distribute(line);
                        dao.UpdateStepMessage(stepMessage);
                        rLine.Add(line);

                        continue;
                    }
                }

                foreach (InventoryLine line in rLine)
                {
                    suspendInventoryLcLines.Remove(line);
                }

                // DistributeValdiate also reloads the line's SKUs, and Distribute(InventoryLine)
                // reuses them instead of querying again.
                if (DistributeValdiate(inventoryLcLine))
                {
                    Distribute(inventoryLcLine);
                    dao.UpdateStepMessage(stepMessage);
                }
                else
                {
                    suspendInventoryLcLines.Add(inventoryLcLine);
                    // Re-sorting after each add keeps the retry order defined by
                    // InventoryLineComparer.
                    suspendInventoryLcLines.Sort(new InventoryLineComparer());
                }

                // Drops the handled line to free memory. The Count used in the progress text does
                // not change.
                inventoryLcLines[i] = default(InventoryLine);

                // The counter must exceed 1000, so a commit happens every 1001 lines. After the
                // commit, the session timestamp is refreshed for the id held in call context under
                // "c_u_i_d".
                if (commitSessionNum > 1000)// 1000行提交一次事物
                {
                    Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlCommitTrans();
                    Ufida.T.EAP.Aop.Session.SessionManager.ResetSessionTimeStamp(System.Runtime.Remoting.Messaging.CallContext.GetData("c_u_i_d") as String);
                    commitSessionNum = 0;
                }
            }

            // Lines still waiting when the main loop ends are worked off here.
            DistributeSuspendllc();
        }

        /// <summary>
        /// Makes passes over the suspended lines, distributing whichever are ready. It recurses
        /// while a pass makes progress and throws MP_MrpPra_00013 when a pass distributes nothing
        /// but lines remain. Example: with three lines left, a pass that handles one recurses on
        /// two, and a later pass that handles none throws. The recursion depth can reach the number
        /// of suspended lines.
        /// </summary>
        private void DistributeSuspendllc()
        {
            bool isSuccess = false;
            if (suspendInventoryLcLines.Count == 0)
            {
                return;
            }
            List<InventoryLine> rLine = new List<InventoryLine>();
            foreach (InventoryLine inventoryLcLine in suspendInventoryLcLines)
            {
                if (DistributeValdiate(inventoryLcLine))
                {
                    Distribute(inventoryLcLine);
                    dao.UpdateStepMessage(stepMessage);
                    rLine.Add(inventoryLcLine);
                    isSuccess = true;
                    continue;
                }
            }

            foreach (InventoryLine line in rLine)
            {
                suspendInventoryLcLines.Remove(line);
            }

            if (!isSuccess && suspendInventoryLcLines.Count > 0)
            {
                throw new BusinessException("MP_MrpPra_00013");//还有未生成子件计划的专属件需求
            }
            if (isSuccess && suspendInventoryLcLines.Count > 0)
            {
                DistributeSuspendllc();
            }
        }

        /// <summary>
        /// Sets the progress text as "name,n/total", for instance "Bolt,7/120". It then distributes
        /// each SKU of the line, querying the SKUs only if validation left none.
        /// </summary>
        protected void Distribute(InventoryLine inventoryLcLine)
        {
            genratedInventoryLcCount = genratedInventoryLcCount + 1;
            stepMessage.MessageTxt = inventoryLcLine.InventoryName + "," + genratedInventoryLcCount + "/" + inventoryLcLines.Count;
            var startTime = DateTime.Now;
            if (inventoryLcLine.Skus == null || inventoryLcLine.Skus.Count == 0)
            {
                inventoryLcLine.Skus = dao.QuerySku(inventoryLcLine);
            }

            foreach (Sku sku in inventoryLcLine.Skus)
            {
                Distribute(sku);
            }

            // With timing on, it also saves the line and logs a stopwatch record. Its code is
            // CODE_003, an underscore and the count padded to 4 digits, so the 7th line gives a
            // suffix of "0007".
            if (AlgorithmContext.IsWatchMrpPraTime)
            {
                dao.UpdateInventoryLine(inventoryLcLine);

                StopWatchDTO dto1 = new StopWatchDTO();
                dto1.Code = MrpPraStopWatchConst.CODE_003 + "_" + genratedInventoryLcCount.ToString().PadLeft(4, '0');
                dto1.Name = "Distribute Inventory";
                dto1.Memo = "Code:" + inventoryLcLine.InventoryCode;
                dto1.StartTime = startTime;
                dto1.EndTime = DateTime.Now;
                dao.AddStopWatch(dto1);
            }
        }

        /// <summary>
        /// Plans all operation rows of one SKU in demand order. Each row starts from the stock the
        /// previous row left, and all rows are saved together at the end.
        /// </summary>
        protected void Distribute(Sku sku)
        {
            if (sku.OperationSkus == null)
            {
                sku.OperationSkus = dao.QueryOperationSkus(sku, mrpPraVoucher);
            }
            if (sku.OperationSkus.Count == 0)
            {
                return;
            }//如果子件的计划需求0，则不需要计划                

            // Demanding date must be set before operation date, because operation date is derived
            // from it. A child row reads its parent's operation date, which is why lines wait in
            // DistributeValdiate until parents are computed.
            if (this.isMrp == true)
            {
                for (int i = 0; i < sku.OperationSkus.Count; i++)
                {
                    var osku = sku.OperationSkus[i];
                    osku.Sku = sku;
                    SetDemandingDate(osku);
                    SetOperationDate(osku);
                }
            }

            // Earliest demand consumes stock first. Compute-voucher id and source detail id break
            // ties, so the same input always yields the same order.
            sku.OperationSkus = sku.OperationSkus.OrderBy(detail => detail.DemandingDate).ThenBy(item => item.IdComputeVoucher).ThenBy(detail => detail.IdSourceDetailId).ToList();

            // In MRP mode the DAO fills both available and live available quantities on the SKU.
            // Otherwise only the available quantity is queried, from Aq.
            if (isMrp)
            {
                dao.GetAvailableQuantityAndLiveAvailableQuantity(sku);
            }
            else
            {
                sku.Aq = dao.QueryAq(sku);
                sku.AvailableQuantity = sku.Aq.Quantity;
            }

            // In MRP mode this takes the last row's closing quantity, which is stored as the SKU's
            // live available quantity after the loop.
            decimal? lastLiveAvailableQuantity = null;
            int sortNo = 1;
            var commitLineNum = 0;
            for (int i = 0; i < sku.OperationSkus.Count; i++)
            {
                commitLineNum = commitLineNum + 1; //提交计数器其实前记循环次数，超过1000 commit
                OpeationSku osku = sku.OperationSkus[i];
                if (isMrp)
                {
                    SetSuggestionType(osku);
                }
                osku.Sku = sku;
                osku.AvailableQuantity = sku.AvailableQuantity;
                // Example: available 100 and no live value gives row 0 an opening of 100. If row 0
                // closes at 70, row 1 opens at 70. The working copy lets the per-row algorithm
                // change the opening without touching the original.
                osku.OpeningQuantity = getOpeningQuantity(sku, i);
                osku.OpeningQuantitytemp = osku.OpeningQuantity;
                oskuCount++;
                // Example: the 42nd row overall with width 4 gets code "0042".
                osku.Code = oskuCount.ToString().PadLeft(AlgorithmContext.ResultCodeLength, '0');

                Distribute(osku);

                // Only rows with nonzero gross demand get a sort number. Outside MRP the number
                // counts from 1 for each SKU.
                if (osku.GrossDemand != 0)
                {
                    if (isMrp)
                    {
                        liveDao.SetOpeationSkuSortNo(osku);
                    }
                    else
                    {
                        osku.SortNo = sortNo++;
                    }
                }

                if (isMrp && (i == sku.OperationSkus.Count - 1))
                {
                    lastLiveAvailableQuantity = osku.ClosingQuantity;
                }
            }

            // Rows are saved only after all of them are computed, because each row's opening
            // depends on the previous row's closing.
            dao.UpdateOperationSkus(sku.OperationSkus);
            if (isMrp)
            {
                liveDao.SetLiveAvailableQuantity(sku, lastLiveAvailableQuantity);
            }

            // commitLineNum is local to this method, so it counts this SKU's rows only, and a
            // commit happens only when one SKU has more than 1000 rows.
            if (isMrp && (commitLineNum > 1000))
            {
                Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlCommitTrans();
                commitLineNum = 0;
            }

            // Row references are cleared once saved, so the computed rows can be collected.
            for (int i = 0; i < sku.OperationSkus.Count; i++)
            {
                sku.OperationSkus[i] = null;
            }

            sku = null;
            
        }

        /// <summary>
        /// Row 0 opens with the live available quantity when it has a value, else with its own
        /// AvailableQuantity, which was just copied from the SKU. Every later row opens with the
        /// previous row's closing, so rows must be distributed in index order.
        /// </summary>
        private decimal? getOpeningQuantity(Sku sku, int index)
        {
            if (index == 0)
            {
                if (sku.LiveAvailableQuantity.HasValue)
                {
                    return sku.LiveAvailableQuantity;
                }
                else
                {
                    return sku.OperationSkus[0].AvailableQuantity;
                }
            }
            else
            {
                return sku.OperationSkus[index - 1].ClosingQuantity;
            }
        }

        /// <summary>
        /// Subclasses can override this hook to change the per-row calculation.
        /// </summary>
        protected virtual void Distribute(OpeationSku osku)
        {
            this.oskuDistributor.Distibute(osku);
        }

        /// <summary>
        /// Returns false when any operation row of any SKU has a parent whose IsComputed is 0. The
        /// break leaves only the inner loop, so later SKUs are still loaded and checked.
        /// </summary>
        protected bool DistributeValdiate(InventoryLine inventoryLcLine)
        {
            // This replaces the line's SKUs on every call, including retries of suspended lines.
            inventoryLcLine.Skus = dao.QuerySku(inventoryLcLine);
            bool isSuccess = true;
            Sku sku;

            for (int i = 0; i < inventoryLcLine.Skus.Count; i++)
            {
                sku = inventoryLcLine.Skus[i];
                if (sku.OperationSkus == null)
                {
                    sku.OperationSkus = dao.QueryOperationSkus(sku, mrpPraVoucher);
                }
                foreach (OpeationSku osku in sku.OperationSkus)
                {
                    if (osku.Parent != null && osku.Parent.IsComputed == 0)
                    {
                        isSuccess = false;
                        break;
                    }
                }

                if (!isSuccess)
                {
                    for (int z = 0; z < sku.OperationSkus.Count - 1; z++)
                    {
                        sku.OperationSkus[z] = null;
                    }
                }

                sku = null;
            }
            return isSuccess;
        }


        /// <summary>
        /// A child row needs its material by the date its parent starts, so it takes the parent's
        /// operation date. Top-level rows keep their own date.
        /// </summary>
        private void SetDemandingDate(OpeationSku opeationSku)
        {
            DateTime demandingDate = opeationSku.DemandingDate;
            if (opeationSku.Parent != null)
            {
                demandingDate = opeationSku.Parent.OperationDate;
            }
            opeationSku.DemandingDate = demandingDate;
        }


        /// <summary>
        /// Example: demanding date on the 10th and a lead time of 3 gives the 7th, but only for
        /// rows whose IsEnd is not "1" and when the option to consider lead time is on. Otherwise
        /// the two dates match.
        /// </summary>
        private void SetOperationDate(OpeationSku opeationSku)
        {
            DateTime operationDate = opeationSku.DemandingDate;
            if (!"1".Equals(Convert.ToString(opeationSku.IsEnd)) && option.ISConsiderManufactureLeadTime)
            {
                operationDate = opeationSku.DemandingDate.AddDays(opeationSku.ManufactureLeadTime * -1);
            }
            opeationSku.OperationDate = operationDate;
        }

        /// <summary>
        /// PlanPriorityLevel sets the order in which manufacture and outsourcing are tried, and
        /// each is used only when its module is enabled and the item has the matching flag. If no
        /// branch matches, SuggestionType is left as it was.
        /// </summary>
        private void SetSuggestionType(OpeationSku opeationSku)
        {
            var level = option.PlanPriorityLevel;
            var inventory = this.QueryInventory.GetInventory(Convert.ToString(opeationSku.IdInventory), Convert.ToString(option.IdUser), Convert.ToString(option.VoucherTypeID));
            // For end rows, nothing is set when no-BOM plans are allowed but the level is neither
            // priority.
            if ("1".Equals(Convert.ToString(opeationSku.IsEnd)))
            {
                //查看是否产生无BOM的计划
                if (!option.IsGenMPOMSuggestionWithoutBom)
                {
                    SetSuggestionPuType(opeationSku, inventory);
                    return;
                }

                //如果需要产生无BOM的计划
                if (Ufida.T.MP.DTO.PlanPriorityLevel.ManufactureItem.Id.Equals(level.Id))
                {
                    if (EnableManufacture && inventory.IsMadeSelf)
                    {
                        opeationSku.SuggestionType = SuggestionTypeMp;
                        opeationSku.DistributeMemo = "生成计划，但无有效BOM";
                        return;
                    }

                    if (EnableOutSource && inventory.IsMadeRequest)
                    {
                        opeationSku.SuggestionType = SuggestionTypeOm;
                        opeationSku.DistributeMemo = "生成计划，但无有效BOM";
                        return;
                    }
                    SetSuggestionPuType(opeationSku, inventory);
                    return;
                }

                if (Ufida.T.MP.DTO.PlanPriorityLevel.OutSourceItem.Id.Equals(level.Id))
                {
                    if (EnableOutSource && inventory.IsMadeRequest)
                    {
                        opeationSku.SuggestionType = SuggestionTypeOm;
                        opeationSku.DistributeMemo = "生成计划，但无有效BOM";
                        return;
                    }

                    if (EnableManufacture && inventory.IsMadeSelf)
                    {
                        opeationSku.SuggestionType = SuggestionTypeMp;
                        opeationSku.DistributeMemo = "生成计划，但无有效BOM";
                        return;
                    }

                    SetSuggestionPuType(opeationSku, inventory);
                    return;
                }

            }
            else
            {
                //先查找子件属性确定父件生成的计划类型
                if (Ufida.T.MP.DTO.PlanPriorityLevel.ManufactureItem.Id.Equals(level.Id))
                {
                    if (EnableManufacture && inventory.IsMadeSelf)
                    {
                        opeationSku.SuggestionType = SuggestionTypeMp;
                        return;
                    }
                    else if (EnableManufacture && inventory.IsPhantom && opeationSku.Parent.SuggestionType == SuggestionTypeMp)
                    {
                        opeationSku.SuggestionType = SuggestionTypeMPVirtualitem;
                        return;
                    }

                    if (EnableOutSource && inventory.IsMadeRequest)
                    {
                        opeationSku.SuggestionType = SuggestionTypeOm;
                        return;
                    }
                    else if (EnableOutSource && inventory.IsPhantom && opeationSku.Parent.SuggestionType == SuggestionTypeOm)
                    {
                        opeationSku.SuggestionType = SuggestionTypeOMVirtualitem;
                        return;
                    }
                }
                else if (Ufida.T.MP.DTO.PlanPriorityLevel.OutSourceItem.Id.Equals(level.Id))
                {
                    if (EnableOutSource && inventory.IsMadeRequest)
                    {
                        opeationSku.SuggestionType = SuggestionTypeOm;
                        return;
                    }
                    else if (EnableOutSource && inventory.IsPhantom && opeationSku.Parent.SuggestionType == SuggestionTypeOm)
                    {
                        opeationSku.SuggestionType = SuggestionTypeOMVirtualitem;
                        return;
                    }

                    if (EnableManufacture && inventory.IsMadeSelf)
                    {
                        opeationSku.SuggestionType = SuggestionTypeMp;
                        return;
                    }
                    else if (EnableManufacture && inventory.IsPhantom && opeationSku.Parent.SuggestionType == SuggestionTypeMp)
                    {
                        opeationSku.SuggestionType = SuggestionTypeMPVirtualitem;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// isMu is true when the item could be made in-house or outsourced. It selects which memo
        /// explains that no plan was generated.
        /// </summary>
        private void SetSuggestionPuType(OpeationSku opeationSku, InventoryDTO inventory)
        {
            bool isMu = (EnableManufacture && inventory.IsMadeSelf) || (EnableOutSource && inventory.IsMadeRequest);
            if (inventory.IsPurchase)
            {
                // When the option limits the calculation to MRP items at end level, a purchase
                // item gets the purchase type only if its order policy is the MRPItem enum value.
                // Otherwise it gets a memo.
                if (!option.IsOnlyCalculateMRPInventoryForEndlevel)
                {
                    opeationSku.SuggestionType = SuggestionTypePu;
                }
                else if (inventory.OrderPolicy != null && GetServiceAdapter.IEnumService.getEnumValue("OrderPolicy", "MRPItem").Id.Equals(inventory.OrderPolicy.Id))
                {
                    opeationSku.SuggestionType = SuggestionTypePu;
                }
                else
                {
                    opeationSku.DistributeMemo = isMu ? "无有效BOM、非“MRP运算件”，未生成计划" : "非“MRP运算件”，未生成采购计划";
                }
            }
            else
            {
                if (isMu)
                {
                    opeationSku.DistributeMemo = "无有效BOM、外购属性，未生成计划";
                }
                else
                {
                    opeationSku.DistributeMemo = "无有效的存货属性，未生成计划";
                }
            }
        }
    }

    /// <summary>
    /// Caches InventoryDTO by id string. On a miss, one query loads every inventory referenced by
    /// MP_OperationSku for this user and voucher type into the cache.
    /// </summary>
    internal class QueryInventory
    {
        public InventoryDTO GetInventory(string id, string idUser, string voucherTypeID)
        {
            InventoryDTO rInventory = new InventoryDTO();
            // An empty id gets a new, empty DTO rather than null.
            if (string.IsNullOrEmpty(id))
            {
                return rInventory;
            }
            if (InventoryDic.ContainsKey(id))
            {
                return InventoryDic[id];
            }
            // ToSqlLiteral quotes the user and voucher-type values before they are placed in the
            // OQL text.
            string whereOql = " id in (SELECT IdInventory FROM dbo.MP_OperationSku WHERE idUser = " + ToSqlLiteral(idUser) + " AND  voucherTypeID=" + ToSqlLiteral(voucherTypeID) + ")";
            string selectOql = "ID,Code,name,IsPurchase,OrderPolicy,IsMadeSelf,IsMadeRequest,IsPhantom";

            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oc = new OqlCommand();
            oc.StandardLevel = 1;
            oc.IncludeDetail = false;
            oc.IncludeAssociation = false;
            oc.SelectOql = selectOql;
            oc.WhereOql = whereOql;
            UFTable ut = persister.SearchTable(new InventoryDTO(), oc);
            if (ut != null && ut.Count > 0)
            {
                var ilist = ut.getDTOs(rInventory, 1);
                if (ilist != null && ilist.Count > 0)
                {
                    foreach (InventoryDTO inv in ilist)
                    {
                        InventoryDic[Convert.ToString(inv.ID)] = inv;
                    }
                }
            }
            // An id that is still missing after the bulk load returns null. A later call for the
            // same id runs the query again.
            if (InventoryDic.ContainsKey(id))
            {
                return InventoryDic[id];
            }
            return null;
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any quote inside, so a'b becomes 'a''b'. A
        /// null value becomes ''.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Lives as long as its QueryInventory, which each distributor instance creates once.
        /// </summary>
        private Dictionary<string, InventoryDTO> InventoryDic = new Dictionary<string, InventoryDTO>();
    }
}
