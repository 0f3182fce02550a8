/*
 * Runs a fixed five-step planning computation over one voucher. Each step's message is marked
 * started and then finished through dao. A subclass supplies the work by overriding the abstract
 * hooks, and CommitTrans is called between stages. Timing is recorded in two ways: any stage
 * slower than one second is written to the log, and when AlgorithmContext.IsWatchMrpPraTime is
 * set, stopwatch rows are stored per stage and per sub-item, chained so each sub-item starts where
 * the previous one ended. The isMrp flag, fixed in the constructor, decides whether commits go
 * through the user-controlled transaction and whether cost recalculation and the detail memo run.
 * On failure Run logs the error, calls RollBack, stores an error code and failed step in
 * AlgorithmContext, and rethrows.
 */
using Ufida.T.EAP.Core;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.UA.BP;
using System;
using System.Collections.Generic;

using Ufida.T.Process.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Aop.Session;
using System.Runtime.Remoting.Messaging;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BE.Common;
using Ufida.T.DR.Base;
using Ufida.T.BAP.Base;

using Ufida.T.SCM.Base;
using Ufida.T.SCM.Compatible;
using Ufida.T.SCM.IntgBFDR;
using Ufida.T.PRT.BusinessEntity;
using Ufida.T.PRT.DataStruct;
using Ufida.T.PRT.DTO;
using Ufida.T.PRT.Interface;
using Ufida.T.PRT.OperationDefine;
using Ufida.T.EAP.SystemObject;

using System.Collections;
using System.Diagnostics;
using Ufida.T.MP.BE;
using System.Data;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// Base class for planning workflows; Run calls the abstract hooks in a fixed order and keeps
    /// step status, timing and error state around them.
    /// </summary>
    public abstract class AbstractMrpPraAlgorithm
    {
        #region "字段"

        /// <summary>
        /// The voucher being computed; its ID keys the cost recalculation, the detail memo and the
        /// stopwatch result queries.
        /// </summary>
        protected IMrpPraVoucher mrpPraVoucher;

        /// <summary>
        /// VoucherTypeID decides isMrp; ResultMergeType decides whether the merged-result stopwatch
        /// row is written.
        /// </summary>
        protected ITimeAqOption option;

        /// <summary>
        /// Built once in the constructor from option; it stores step messages and stopwatch rows
        /// and supplies the "count,endTime" statistics read by the stopwatch helpers.
        /// </summary>
        protected MrpPraDistibuteDAO dao;

        private MRPLiveVariableDAO _liveVariableDAO;
        /// <summary>
        /// Created on first access; Run uses it to clear live available quantities and SKU sort
        /// numbers just before Distribute, so that step does not see values left by an earlier run.
        /// </summary>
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

        /// <summary>
        /// Passed to subclass generators and copied into the static
        /// AlgorithmContext.sourceVoucherType both here and at the start of Run.
        /// </summary>
        protected SourceTypeEnum sourceType;

        #endregion
        private MrpPraStopWatch _stopWatch;
        protected MrpPraStopWatch stopWatch
        {
            get
            {
                if (_stopWatch == null)
                {
                    _stopWatch = new MrpPraStopWatch(this.option);
                }

                return _stopWatch;
            }
        }

        /// <summary>
        /// True only when option.VoucherTypeID matches the MRP voucher type ID; set once in the
        /// constructor and never changed.
        /// </summary>
        private bool isMrp = false;

        public AbstractMrpPraAlgorithm(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option, SourceTypeEnum sourceType)
        {
            this.mrpPraVoucher = mrpPraVoucher;
            this.option = option;
            this.sourceType = sourceType;
            // The context field is static, so the last instance to construct or run sets it; Run
            // assigns it again for its own instance.
            AlgorithmContext.sourceVoucherType = sourceType;

            // Both IDs are compared as strings, so they match by their text form even if the two
            // values have different types.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID)
                    .Equals(Convert.ToString(this.option.VoucherTypeID)))
            {
                this.isMrp = true;
            }
            this.dao = new MrpPraDistibuteDAO(this.option);
        }

        /// <summary>
        /// Stage order: CheckCreate, CreateVoucher and GenerateInventoryLines form step 1, QueryAq
        /// step 2, Distribute step 3, GenerateResults step 4, and GenerateSuggestion, Caculate,
        /// SetDetailMemo and UpdateBackByCreate step 5. Each step's message goes to status 1 on
        /// entry and 2 on completion.
        /// </summary>
        public virtual void Run()
        {
            AlgorithmContext ds = new AlgorithmContext();
            // Initialises the context for this run before any stage reads it.
            ds.SetInfo();

            AlgorithmContext.sourceVoucherType = sourceType;
            StepMessageDTO stepMessage = new StepMessageDTO();
            StopWatchDTO stopWatch = new StopWatchDTO();
            DateTime start;
            // One-based step counter that indexes steps as steps[stepNo - 1]; on a non-business
            // failure it is stored as the failed step.
            int stepNo = 1;

            try
            {
                //预测进度=2
                Stopwatch timeWatch = new Stopwatch();
                timeWatch.Start();
                // Earlier stopwatch rows are cleared so this run's timings are not mixed with
                // those of a previous run.
                dao.ClearStopWatchData();
                // Read once for the whole run; the list must hold at least five entries because
                // steps[0] through steps[4] are used.
                List<StepMessageDTO> steps = dao.QuerySteps(this.isMrp);
                stepMessage = steps[stepNo - 1];
                SetStepMessage(stepMessage, 1);

                CheckCreate();
                // For non-MRP vouchers CommitTrans only refreshes the session timestamp; only MRP
                // runs actually commit here.
                CommitTrans();

                // Only stages over 1000 ms are logged; for example, 1200 ms is logged and 800 ms
                // is not.
                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【CheckCreate】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒",null);

                //预测进度=3
                timeWatch = new Stopwatch();
                timeWatch.Start();

                CreateVoucher();
                CommitTrans();

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【CreateVoucher】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=4
                timeWatch = new Stopwatch();
                timeWatch.Start();

                // start is the wall-clock time used for stopwatch rows, separate from timeWatch,
                // which only feeds the slow-stage log.
                start = DateTime.Now;
                GenerateInventoryLines();
                // Writes sub-item rows for the three generated tables, then a step-1 main row that
                // spans all of them.
                AddStopWatch_GenerateInventoryLines(start);
                SetStepMessage(stepMessage, 2);

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【GenerateInventoryLines】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=5
                timeWatch = new Stopwatch();
                timeWatch.Start();

                CommitTrans();

                stepNo = 2;
                stepMessage = steps[stepNo - 1];
                SetStepMessage(stepMessage, 1);

                start = DateTime.Now;
                QueryAq();
                // QueryAq gets a single main row running from start to the current time.
                AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_002, MrpPraStopWatchConst.NAME_002, start, DateTime.Now);
                SetStepMessage(stepMessage, 2);

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【QueryAq】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=6
                timeWatch = new Stopwatch();
                timeWatch.Start();
                CommitTrans();

                stepNo = 3;
                // Cleared between QueryAq and Distribute, after QueryAq's results are committed.
                this.liveDao.ClearLiveAvailableQuantity();
                this.liveDao.ClearSkuLiveSortNo();

                stepMessage = steps[stepNo - 1];
                SetStepMessage(stepMessage, 1);

                start = DateTime.Now;
                Distribute();
                AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_003, MrpPraStopWatchConst.NAME_003, start, DateTime.Now);
                SetStepMessage(stepMessage, 2);

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【Distribute】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=7
                timeWatch = new Stopwatch();
                timeWatch.Start();

                CommitTrans();

                stepNo = 4;
                stepMessage = steps[stepNo - 1];
                SetStepMessage(stepMessage, 1);

                start = DateTime.Now;
                GenerateResults();
                // Writes result, optional merged-result and trace rows, then the step-4 main row.
                AddStopWatch_GenerateResults(start);
                SetStepMessage(stepMessage, 2);

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【GenerateResults】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=8
                timeWatch = new Stopwatch();
                timeWatch.Start();

                CommitTrans();

                stepNo = 5;
                stepMessage = steps[stepNo - 1];
                SetStepMessage(stepMessage, 1);

                start = DateTime.Now;
                // start is taken here, but the step-5 stopwatch rows are written only after
                // UpdateBackByCreate, so they cover everything through the write-back.
                GenerateSuggestion();

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【GenerateSuggestion】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=9
                timeWatch = new Stopwatch();
                timeWatch.Start();

                // Caculate and SetDetailMemo both return immediately for MRP vouchers.
                Caculate();

                //T+明细备注信息
                SetDetailMemo();

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【Caculate】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=10
                timeWatch = new Stopwatch();
                timeWatch.Start();

                // A static flag that is raised only around the write-back, so code reached from
                // UpdateBackByCreate can tell it is running inside it.
                AlgorithmContext.RunningUpdateBack = true;
                UpdateBackByCreate();
                AlgorithmContext.RunningUpdateBack = false;

                AddStopWatch_GenerateSuggestion(start);
                SetStepMessage(stepMessage, 2);

                if (timeWatch.ElapsedMilliseconds > 1000)
                    WritelogProcessor.Execute("执行【UpdateBackByCreate】方法---用时 【" + timeWatch.ElapsedMilliseconds.ToString() + "】毫秒", null);

                //预测进度=11
                timeWatch = new Stopwatch();
                timeWatch.Start();
                CommitTrans();



                //完成
            }

            catch (Exception e)
            {
                // Logs the SQL for database errors, the error code for business errors and the
                // full exception otherwise, then calls RollBack before recording the failure.
                if (e is DatabaseException)
                {
                    DatabaseException dbExc = e as DatabaseException;
                    WritelogProcessor.Execute("错误的SQL：" + dbExc.SqlString, null);
                }
                else if (e is BusinessException)
                {
                    BusinessException bs = e as BusinessException;
                    WritelogProcessor.Execute("BusinessException：" + bs.ErrorCode, null);
                }
                else
                {
                    WritelogProcessor.Execute("运算失败", e);
                }
                RollBack();

                // A business error records its code with step 0; any other error records its stack
                // trace and the current step. For example, an exception thrown inside Distribute
                // records step 3.
                if (e is BusinessException)
                {
                    AlgorithmContext.MrpPraErrorCode = ((BusinessException)e).ErrorCode;
                    AlgorithmContext.MrpPraFalseStep = 0;
                }
                else
                {
                    AlgorithmContext.MrpPraErrorCode = e.StackTrace;
                    AlgorithmContext.MrpPraFalseStep = stepNo;
                }
                // Rethrows with the original stack so MrpPraAlgorithm.Run can roll back its
                // transaction and release its lock.
                throw;
            }
            
        }

        protected abstract void CheckCreate();

        protected abstract void CreateVoucher();

        protected abstract void UpdateBackByCreate();

        protected abstract void GenerateInventoryLines();

        protected abstract void QueryAq();

        protected abstract void Distribute();

        protected abstract void GenerateResults();

        protected abstract void GenerateSuggestion();

        /// <summary>
        /// Called from Run's catch after logging; the base version does nothing, so a subclass that
        /// needs cleanup must override it.
        /// </summary>
        protected virtual void RollBack()
        {
        }

        /// <summary>
        /// Updates the shared step message in place and persists it; 1 marks the step started and 2
        /// marks it finished.
        /// </summary>
        private void SetStepMessage(StepMessageDTO message, int status)
        {
            message.StatusFlag = status;
            dao.UpdateStepMessage(message);
        }

        /// <summary>
        /// 创建库存行
        /// </summary>
        /// <param name="startTime"></param>
        private void AddStopWatch_GenerateInventoryLines(DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }

            // header keeps the stage start because each ref call below moves startTime to the end
            // of its sub-item.
            DateTime header = startTime;

            AddStopWatchBySubItem(MrpPraStopWatchConst.CODE_001001, MrpPraStopWatchConst.NAME_001001, "MP_SKU", ref startTime);
            AddStopWatchBySubItem(MrpPraStopWatchConst.CODE_001002, MrpPraStopWatchConst.NAME_001002, "MP_OperationSKU", ref startTime);
            AddStopWatchBySubItem(MrpPraStopWatchConst.CODE_001003, MrpPraStopWatchConst.NAME_001003, "MP_InventoryLine", ref startTime);
            AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_001, MrpPraStopWatchConst.NAME_001, header, startTime);
        }

        /// <summary>
        /// 生成结果
        /// </summary>
        /// <param name="startTime"></param>
        private void AddStopWatch_GenerateResults(DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }
            DateTime header = startTime;

            AddStopWatchByResult(MrpPraStopWatchConst.CODE_004001, MrpPraStopWatchConst.NAME_004001, false, ref startTime);
            // The merged-result row is written only when a merge type other than none is
            // configured.
            if (option.ResultMergeType.Code != MrpResultMergeType.CodeOfNone)
            {
                AddStopWatchByResult(MrpPraStopWatchConst.CODE_004002, MrpPraStopWatchConst.NAME_004002, true, ref startTime);
            }
            // true selects the trace variant; the suggestion stage calls the same helper with
            // false.
            AddStopWatchByTraceOrRelation(MrpPraStopWatchConst.CODE_004003, MrpPraStopWatchConst.NAME_004003, true, ref startTime);
            AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_004, MrpPraStopWatchConst.NAME_004, header, startTime);
        }

        /// <summary>
        /// 生成建议
        /// </summary>
        /// <param name="startTime"></param>
        private void AddStopWatch_GenerateSuggestion(DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }
            
            // Writes a purchase-suggestion row, then a relation row, then the step-5 main row from
            // header to the last sub-item's end.
            DateTime header = startTime;

            AddStopWatchByPurchaseSuggestion(MrpPraStopWatchConst.CODE_005003, MrpPraStopWatchConst.NAME_005003, ref startTime);
            AddStopWatchByTraceOrRelation(MrpPraStopWatchConst.CODE_004004, MrpPraStopWatchConst.NAME_004004, false, ref startTime);
            AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_005, MrpPraStopWatchConst.NAME_005, header, startTime);
        }

        /// <summary>
        /// Stage-level row with an empty memo; callers pass both times explicitly.
        /// </summary>
        private void AddStopWatchByMainItem(string code, string name, DateTime startTime,DateTime endTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }

            StopWatchDTO watch = new StopWatchDTO();
            watch.Code = code;
            watch.Name = name;
            watch.Memo = string.Empty;
            watch.StartTime = startTime;
            watch.EndTime = endTime;
            dao.AddStopWatch(watch);
        }

        private void AddStopWatchBySubItem(string code, string name,string tableName, ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }

            StopWatchDTO watch = new StopWatchDTO();
            watch.Code = code;
            watch.Name = name;
            // The dao returns "count,endTime": the count goes into Memo, and the end time closes
            // this row and becomes the next row's start. For example, a returned count of 1500
            // gives the memo "Records:1500".
            string[] returnValue = dao.StopWatchStatisticsByTable(tableName).Split(',');
            watch.Memo = "Records:" + returnValue[0];
            watch.StartTime = startTime;
            watch.EndTime = TPDateTime.ToDateTime(returnValue[1]);
            dao.AddStopWatch(watch);
            startTime = watch.EndTime;
        }

        private void AddStopWatchByResult(string code, string name, bool isMerge, ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }

            StopWatchDTO watch = new StopWatchDTO();
            watch.Code = code;
            watch.Name = name;
            // The dao also takes startTime by ref and may move it, so StartTime reads the value
            // after that call.
            string[] returnValue = dao.AddStopWatchByResult(code, name, mrpPraVoucher, isMerge, ref startTime).Split(',');
            watch.Memo = "Records:" + returnValue[0];
            watch.StartTime = startTime;
            watch.EndTime = TPDateTime.ToDateTime(returnValue[1]);
            dao.AddStopWatch(watch);
            startTime = watch.EndTime;
        }

        private void AddStopWatchByTraceOrRelation(string code, string name, bool isTrace,ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }
            StopWatchDTO watch = new StopWatchDTO();
            watch.Code = code;
            watch.Name = name;
            // Same "count,endTime" handling as the other sub-item helpers; isTrace picks which
            // statistic the dao gathers.
            string[] returnValue = dao.AddStopWatchByTraceOrRelation(code, name, mrpPraVoucher, isTrace,ref startTime).Split(',');
            watch.Memo = "Records:" + returnValue[0];
            watch.StartTime = startTime;
            watch.EndTime = TPDateTime.ToDateTime(returnValue[1]);
            dao.AddStopWatch(watch);
            startTime = watch.EndTime;
        }

        private void AddStopWatchByPurchaseSuggestion(string code, string name, ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
            {
                return;
            }

            StopWatchDTO watch = new StopWatchDTO();
            watch.Code = code;
            watch.Name = name;
            // Same ref startTime and "count,endTime" contract as AddStopWatchByResult.
            string[] returnValue = dao.AddStopWatchByPurchaseSuggestion(code, name, mrpPraVoucher,ref startTime).Split(',');
            watch.Memo = "Records:" + returnValue[0];
            watch.StartTime = startTime;
            watch.EndTime = TPDateTime.ToDateTime(returnValue[1]);
            dao.AddStopWatch(watch);
            startTime = watch.EndTime;
        }
        /// <summary>
        /// 计算预测局部总成本和全局总成本
        /// </summary>
        private void Caculate()
        {
            //刷新备注信息     
            IVoucherService voucherService = ServiceFactory.getService() as IVoucherService;
            NewDTOPersister persist = new NewDTOPersister();
            OqlCommand command = new OqlCommand();
            string where = string.Empty;
            // Returns early for MRP vouchers and when dao.IsPriUserDefDecmUsed(false) is false.
            // Otherwise it reloads the voucher, attaches its compute lines and purchase
            // suggestions, recalculates it through the voucher service and saves it.
            if (this.isMrp)
                return;

            if (!dao.IsPriUserDefDecmUsed(false))
            {
                return;
            }
            command.StandardLevel = 0;
            PraVoucherBP bp = new PraVoucherBP();
            where = "idPraVoucherDTO='" + mrpPraVoucher.ID.ToString() + "'";
            PraVoucherDTO praVoucher = null;
            // The header is reloaded by ID; the two queries below fill its detail collections.
            praVoucher = persist.SearchByID(new PraVoucherDTO(), mrpPraVoucher.ID, command) as PraVoucherDTO;
            string voucherOql = "PraComputeVoucherDTO.ID,PraComputeVoucherDTO.Code,PraComputeVoucherDTO.Name,PraComputeVoucherDTO.Ts,Inventory.ID,{0} Quantity,Quantity2,IncreaseScale,IncreaseQuantity,OperationQuantity,OperationQuantity2,IncreaseQuantity2,ExcuteQuantity,ExcuteQuantity2";
            string preSugListOql = "PraPurchaseSuggestionDTO.ID,PraPurchaseSuggestionDTO.Code,PraPurchaseSuggestionDTO.Name,PraPurchaseSuggestionDTO.Ts,Quantity,Quantity2,Inventory.ID,{0} ExecutedQuantity,ExecutedQuantity2";
            // The user-defined inventory field paths replace {0} in both select lists, so the
            // loaded detail rows carry those fields into the recalculation.
            string fields = SCMUserDefineField.GetUserDefineFields("Inventory", "InventoryDTO", "Inventory", "."
                , (UserDefineFieldsEnum)3, false, true);
            voucherOql = string.Format(voucherOql, fields);
            preSugListOql = string.Format(preSugListOql, fields);
            // Compute lines are loaded through PraVoucherBP and suggestions through a direct
            // persister search, both filtered by the voucher's ID.
            IList voucherList = bp.FindDetailList(voucherOql, where);
            // A fresh command so the suggestion search carries only its own select and where
            // clauses.
            command = new OqlCommand();
            command.SelectOql = preSugListOql;
            command.WhereOql = where;
            IList preSugList = persist.Search(new PraPurchaseSuggestionDTO(), command);

            foreach (DTO voucher in voucherList)
            {
                praVoucher.PraComputeVouchers.Add(voucher as PraComputeVoucherDTO);
            }
            foreach (DTO preSug in preSugList)
            {
                praVoucher.PurchaseSuggestions.Add(preSug as PraPurchaseSuggestionDTO);
            }
            // Marked Updated so that persist.Update writes the recalculated voucher.
            praVoucher.Status = DTOStatus.Updated;
            voucherService.Caculate("PraVoucher", praVoucher);
            persist.Update(praVoucher);
        }
        /// <summary>
        /// 根据财务产品结构，更新预测单备注
        /// </summary>
        private void SetDetailMemo()
        {
            if (this.isMrp)
                return;
            // Skipped for MRP vouchers; the dao receives the voucher ID as a string.
            dao.SetDetailMemo((mrpPraVoucher.ID).ToString());
        }

        /// <summary>
        /// Only MRP vouchers commit through ServiceMethodResvol.UserCtrlCommitTrans. Every call,
        /// MRP or not, refreshes the session timestamp for the value stored in CallContext under
        /// c_u_i_d.
        /// </summary>
        protected void CommitTrans()
        {
            bool anotherDb = false;
            if (this.isMrp)
                anotherDb = true;

            if (anotherDb)
                ServiceMethodResvol.UserCtrlCommitTrans();

            SessionManager.ResetSessionTimeStamp((string)CallContext.GetData("c_u_i_d"));
        }
    }
}
