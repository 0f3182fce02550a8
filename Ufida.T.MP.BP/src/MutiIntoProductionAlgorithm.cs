/*
 * Runs a five-step production calculation for one user, with the voucher type code fixed at MP04,
 * and records step progress, optional timings and failure details. Run clears old timing rows and
 * sets up the step-progress rows, then checks concurrency through a stored procedure. After that
 * it generates inventory demand lines from the BOM tree, queries and deducts available quantity,
 * distributes it, generates results and finally generates production data. Each step's progress
 * row is set to status 1 before its work and to status 2 after it. On failure the error code or
 * the failing step number is cached under a key made from the voucher type code and user ID, and
 * the exception is rethrown.
 */
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Logging;
using Ufida.T.MP.BP.AvailableOption;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 多阶投产算法类
    /// </summary>
    public class MutiIntoProductionAlgorithm
    {
        /// <summary>
        /// Shared DAO for progress, stopwatch and procedure calls. GenerateInventoryLines declares
        /// a local CommonDAO with the same name only to build parameters and still runs the
        /// procedure through this field.
        /// </summary>
        protected CommonDAO dao = new CommonDAO();
        /// <summary>
        /// 用户Id
        /// </summary>
        protected string idUser;
        /// <summary>
        /// 单据类型
        /// </summary>
        protected string voucherTypeCode;
        /// <summary>
        /// Available-quantity options. AddStopWatch_GenerateResults casts this to
        /// AvailableOptionDTO, so recording result timings needs that runtime type.
        /// </summary>
        protected CommonAvailableOptionDTO option;
        /// <summary>
        /// 日志键值
        /// </summary>
        protected string keyCache;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="idUser">运算人Id</param>
        /// <param name="option">可用量选项</param>
        public MutiIntoProductionAlgorithm(string idUser, CommonAvailableOptionDTO option)
        {
            this.idUser = idUser;
            // Passed with idUser to the DAO and to every step helper, so all database work in a
            // run is scoped by this pair.
            this.voucherTypeCode = "MP04";
            this.option = option;
            // Cache key for error details. For example, user "u1" gives "MP04u1".
            this.keyCache = voucherTypeCode + idUser;
        }

        #region 算法主流程

        /// <summary>
        /// 投产算法主流程
        /// </summary>
        public void Run()
        {
            #region 初始化
            AlgorithmContext context = new AlgorithmContext();
            // The context is set up before any database step. The stopwatch helpers later read the
            // static AlgorithmContext.IsWatchMrpPraTime flag to decide whether to record timings.
            context.SetInfo();

            // Placeholder progress object that is replaced from processList. stopWatchDTO is used
            // only to clear old timing rows.
            MpCommonProcessDTO processDTO = new MpCommonProcessDTO(idUser, voucherTypeCode);
            MpCommonStopWatchDTO stopWatchDTO = new MpCommonStopWatchDTO(idUser, voucherTypeCode);
            DateTime nowTime;
            //运算步骤 1-生成存货需求表 2-查询可用量 3-可用量分配 4-生成运算结果 5-生成最终结果
            int step = 1;
            ILog log = LogManager.GetLogger("多阶投产-操作人ID：" + idUser);
            #endregion

            // step tracks the running step (1 to 5) so the catch block can record where a
            // non-business failure happened.
            try
            {
                //清空计时点表数据
                dao.ClearStopWatchData(stopWatchDTO);
                //初始化过程状态数据
                List<MpCommonProcessDTO> processList = dao.InitStepProcess(idUser, voucherTypeCode);
                #region 检测并发

                //设置当前步骤
                processDTO = processList[step - 1];
                // processList is indexed by step - 1, so InitStepProcess must return at least five
                // entries in step order, or this throws.
                SetStepProcess(processDTO, 1);
                //校验计划员中的清空标志是否有人操作，已经并发修改问题
                log.Warn("并发校验开始");
                // Throws BusinessException MP_UA_00042 when the procedure reports a conflict. Step
                // 1 is already marked as status 1 at that point, and the catch caches the error
                // code with a false step of 0.
                CheckConcurrencyForFirstStep();
                log.Warn("并发校验结束");
                #endregion

                #region 生成存货需求表
                //生成存货需求表（包括投产BOM生成、BOM展开）
                log.Warn("整理存货开始");
                nowTime = DateTime.Now;
                // Validates BOM audit state and production level before filling the demand tables,
                // so its business errors surface the same way.
                GenerateInventoryLines();
                // Step 1's timing runs from nowTime to the max times read from three tables, not
                // to DateTime.Now.
                AddStopWatch_GenerateInventoryLines(nowTime);
                //设置当前步骤
                SetStepProcess(processDTO, 2);
                log.Warn("整理存货结束");
                #endregion

                #region 查询可用量
                //可用量选项（覆盖）、扣减库存量
                step = 2;
                log.Warn("查询可用量开始");
                processDTO = processList[step - 1];
                SetStepProcess(processDTO, 1);
                nowTime = DateTime.Now;
                QueryAq();
                // The main items for steps 2 and 3 use the wall-clock end time. Steps 1, 4 and 5
                // instead chain end times read from the database.
                AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_002, MrpPraStopWatchConst.NAME_002, nowTime, DateTime.Now);
                SetStepProcess(processDTO, 2);
                log.Warn("查询可用量结束");
                #endregion

                #region 可用量分配
                //可用量分配
                step = 3;
                log.Warn("可用量分配开始");
                processDTO = processList[step - 1];
                SetStepProcess(processDTO, 1);
                nowTime = DateTime.Now;
                Distribute();
                AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_003, MrpPraStopWatchConst.NAME_003, nowTime, DateTime.Now);

                SetStepProcess(processDTO, 2);
                log.Warn("可用量分配结束");
                #endregion

                #region 生成运算结果
                //生成运算结果
                log.Warn("生成运算结果开始");
                step = 4;
                processDTO = processList[step - 1];
                SetStepProcess(processDTO, 1);
                nowTime = DateTime.Now;
                GenerateResults();
                // Any failure while recording timings here is cached as step 4, because step is
                // not advanced until after this step is marked done.
                AddStopWatch_GenerateResults(nowTime);
                SetStepProcess(processDTO, 2);
                log.Warn("生成运算结果结束");

                #endregion

                #region 步骤
                //生成投料单和工单
                log.Warn("生成最终结果开始");
                step = 5;
                processDTO = processList[step - 1];
                SetStepProcess(processDTO, 1);
                nowTime = DateTime.Now;
                GenerateProductionData();

                log.Warn("生成最终结果结束");

                // Timing is recorded after GenerateProductionData, and the final status 2 is
                // written only after the timing.
                AddStopWatch_GenerateSuggestion(nowTime);

                SetStepProcess(processDTO, 2);
                #endregion

            }
            catch (Exception e)
            {
                // Business errors store their error code and a false step of 0; other errors store
                // step as the failing step. The cache is written before rethrowing, and the
                // exception still propagates.
                if (e is BusinessException)
                {
                    SCMSystem.SetCacheValue(keyCache, "MrpPraErrorCode", ((BusinessException)e).ErrorCode);
                    SCMSystem.SetCacheValue(keyCache, "MrpPraFalseStep", 0);
                }
                else
                {
                    SCMSystem.SetCacheValue(keyCache, "MrpPraFalseStep", step);
                }
                // A bare throw rethrows the original exception and keeps its stack trace.
                throw;
            }
        }

        #region 私有方法
        /// <summary>
        /// 运算前校验 是否并发操作
        /// </summary>
        public void CheckConcurrencyForFirstStep()
        {
            // The session command is reset in place: its type, text and parameters are all set
            // again before use, as CheckAudit and CheckInProductionLevel also do.
            SqlCommand cmd = DBSessionFactory.getDBSession().Command as SqlCommand;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Clear();
            cmd.CommandText = "MP_SP_Mip_Concurrency";
            cmd.Parameters.AddWithValue("@IdUser", idUser);
            cmd.Parameters.AddWithValue("@IntendSaleOrderType", "68");
            cmd.Parameters.AddWithValue("@SaleOrderType", "43");


            // The procedure reports its result through this output int parameter, not through a
            // result set.
            SqlParameter dr = new SqlParameter("@Returnvalue", SqlDbType.Int);
            cmd.Parameters.Add(dr);
            cmd.Parameters["@Returnvalue"].Direction = ParameterDirection.Output;

            cmd.ExecuteNonQuery();

            // Compared as text: a returned 0 raises MP_UA_00042, and any other value, such as 1,
            // lets the run continue.
            if (cmd.Parameters["@Returnvalue"].Value.ToString() == "0")
            {
                //已有别地方正在做运算处理
                throw new BusinessException("MP_UA_00042");
            }
        }

        /// <summary>
        /// 设置进度条步骤
        /// </summary>
        /// <param name="process">步骤对象数据</param>
        /// <param name="status">步骤状态</param>
        private void SetStepProcess(MpCommonProcessDTO process, int status)
        {
            //设置当前步骤的状态
            process.StatusFlag = status;
            // Writes the status at once, so the database shows status 1 before a step's work
            // begins and status 2 after it.
            dao.UpdateStepProcess(process);
        }

        /// <summary>
        /// 计时：生成存货需求表
        /// </summary>
        /// <param name="startTime">开始时间</param>
        private void AddStopWatch_GenerateInventoryLines(DateTime startTime)
        {
            // Each stopwatch helper returns early when timing is off, so no stopwatch rows are
            // written.
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;

            // Saves the step start for the main item, because each sub-item advances startTime
            // through ref.
            DateTime main_startTime = startTime;

            //生成存货需求表1
            AddStopWatchBySubItem(MrpPraStopWatchConst.CODE_001001, MrpPraStopWatchConst.NAME_001001, "MP_Com_Available_SKU", ref startTime);

            //生成存货需求表2
            AddStopWatchBySubItem(MrpPraStopWatchConst.CODE_001002, MrpPraStopWatchConst.NAME_001002, "MP_MIP_OperationSku", ref startTime);

            //生成存货需求表3
            AddStopWatchBySubItem(MrpPraStopWatchConst.CODE_001003, MrpPraStopWatchConst.NAME_001003, "MP_Mip_InventoryLine", ref startTime);

            //更新主项时间
            AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_001, MrpPraStopWatchConst.NAME_001, main_startTime, startTime);
        }

        /// <summary>
        /// 计时：处理运算结果（生成建议投产单（生成运算结果））
        /// </summary>
        /// <param name="startTime">开始时间</param>
        private void AddStopWatch_GenerateResults(DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;

            DateTime main_startTime = startTime;

            //生成运算结果1
            AddStopWatchByResult(MrpPraStopWatchConst.CODE_004001, MrpPraStopWatchConst.NAME_004001, false, ref startTime);

            //生成运算结果2
            if (((AvailableOptionDTO)option).ResultMergeType.Code != MrpResultMergeType.CodeOfNone)
            {
                AddStopWatchByResult(MrpPraStopWatchConst.CODE_004002, MrpPraStopWatchConst.NAME_004002, true, ref startTime);
            }

            //更新主项时间
            AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_004, MrpPraStopWatchConst.NAME_004, main_startTime, startTime);
        }

        /// <summary>
        /// 计时：处理运算结果（生成建议采购单（生成最终结果））
        /// </summary>
        /// <param name="startTime">生成最终结果开始时间</param>
        private void AddStopWatch_GenerateSuggestion(DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;

            DateTime main_startTime = startTime;

            //生成建议采购单3
            AddStopWatchByPurchaseSuggestion(MrpPraStopWatchConst.CODE_005003, MrpPraStopWatchConst.NAME_005003, ref startTime);

            //更新主项时间
            AddStopWatchByMainItem(MrpPraStopWatchConst.CODE_005, MrpPraStopWatchConst.NAME_005, main_startTime, startTime);
        }

        /// <summary>
        /// 计时：更新主项时间
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="name">名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        private void AddStopWatchByMainItem(string code, string name, DateTime startTime, DateTime endTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;
            MpCommonStopWatchDTO stopWatchDTO = new MpCommonStopWatchDTO(idUser, voucherTypeCode);

            stopWatchDTO.Code = code;
            stopWatchDTO.Name = name;
            // Main items carry no record count, unlike sub-items.
            stopWatchDTO.Memo = string.Empty;
            stopWatchDTO.StartTime = startTime;
            stopWatchDTO.EndTime = endTime;

            dao.AddStopWatch(stopWatchDTO);
        }

        /// <summary>
        /// 计时：生成存货需求表1
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="name">名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="startTime">开始时间</param>
        private void AddStopWatchBySubItem(string code, string name, string tableName, ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;
            MpCommonStopWatchDTO stopWatchDTO = new MpCommonStopWatchDTO(idUser, voucherTypeCode);

            stopWatchDTO.Code = code;
            stopWatchDTO.Name = name;


            // Item1 = Records
            // Item2 = [MaxTime]
            string[] strs = dao.StopWatchStatisticsByTable(tableName, idUser, voucherTypeCode).Split(',');

            stopWatchDTO.Memo = "Records:" + strs[0];
            stopWatchDTO.StartTime = startTime;
            stopWatchDTO.EndTime = TPDateTime.ToDateTime(strs[1]);

            dao.AddStopWatch(stopWatchDTO);

            // Moves the caller's start time forward so that the next sub-item begins where this
            // one ended.
            startTime = stopWatchDTO.EndTime;
        }

        /// <summary>
        /// 计时：处理运算结果1
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="name">名称</param>
        /// <param name="isMerge">是否合并后</param>
        /// <param name="startTime">开始时间</param>
        private void AddStopWatchByResult(string code, string name, bool isMerge, ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;
            MpCommonStopWatchDTO stopWatchDTO = new MpCommonStopWatchDTO(idUser, voucherTypeCode);

            stopWatchDTO.Code = code;
            stopWatchDTO.Name = name;

            // Item1 = Records
            // Item2 = [MaxTime]
            string[] strs = dao.AddStopWatchByResult(code, name, idUser, voucherTypeCode, isMerge, ref startTime).Split(',');

            stopWatchDTO.Memo = "Records:" + strs[0];
            stopWatchDTO.StartTime = startTime;
            stopWatchDTO.EndTime = TPDateTime.ToDateTime(strs[1]);

            dao.AddStopWatch(stopWatchDTO);

            startTime = stopWatchDTO.EndTime;
        }

        /// <summary>
        /// 计时：处理运算结果（生成建议投采购单（生成最终结果））1
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="name">名称</param>
        /// <param name="startTime">开始时间</param>
        private void AddStopWatchByPurchaseSuggestion(string code, string name, ref DateTime startTime)
        {
            if (!AlgorithmContext.IsWatchMrpPraTime)
                return;
            MpCommonStopWatchDTO stopWatchDTO = new MpCommonStopWatchDTO(idUser, voucherTypeCode);

            stopWatchDTO.Code = code;
            stopWatchDTO.Name = name;

            // Item1 = Records
            // Item2 = [MaxTime]
            string[] strs = dao.StopWatchStatisticsByTable("MP_MultiIntoProductionDest_b_Temp", idUser, voucherTypeCode).Split(',');


            stopWatchDTO.Memo = "Records:" + strs[0];
            stopWatchDTO.StartTime = startTime;
            stopWatchDTO.EndTime = TPDateTime.ToDateTime(strs[1]);

            dao.AddStopWatch(stopWatchDTO);

            startTime = stopWatchDTO.EndTime;
        }
        #endregion

        #endregion

        #region 各步骤方法

        /// <summary>
        /// 生成存货需求表
        /// </summary>
        public void GenerateInventoryLines()
        {
            List<SqlParameter> paras = new List<SqlParameter>();
            //首先对操作进行检验
            CheckInProductionLevel();
            CheckAudit();

            CommonDAO dao = new CommonDAO();
            // The audited-state value matches the one CheckAudit compares BOM voucher states
            // against.
            paras.Add(dao.GetSqlParameter("@AuditedState", SqlDbType.VarChar, ParameterDirection.Input, "189"));
            paras.Add(dao.GetSqlParameter("@Fixed", SqlDbType.VarChar, ParameterDirection.Input, "24"));
            paras.Add(dao.GetSqlParameter("@Floating", SqlDbType.VarChar, ParameterDirection.Input, "152"));
            paras.Add(dao.GetSqlParameter("@IdUser", SqlDbType.VarChar, ParameterDirection.Input, idUser));
            paras.Add(dao.GetSqlParameter("@VoucherTypeCode", SqlDbType.VarChar, ParameterDirection.Input, voucherTypeCode));

            // Runs on the field dao, with fixed codes plus the user and voucher type scope.
            this.dao.ExecuteProcedure("MP_SP_Mip_OSKUFromBomTree", paras);
        }

        /// <summary>
        /// 校验投产BOM是否都已审核
        /// </summary>
        private void CheckAudit()
        {
            // Selects 1 when any BOM linked through this user's MP04 BOM relation rows has a
            // voucher state other than 189 and is not disabled. Disabled BOMs are ignored.
            string sql = "if exists(Select 1 from AA_Bom where id in (select idBOM from dbo.MP_Common_BomRelation where idUser = @IdUser and voucherTypeCode = @VoucherTypeCode) AND voucherstate<> '189' AND disabled=0) SELECT 1 ELSE SELECT 0";
            SqlCommand cmd = DBSessionFactory.getDBSession().Command as SqlCommand;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@IdUser", idUser);
            cmd.Parameters.AddWithValue("@VoucherTypeCode", voucherTypeCode);
            // Convert.ToInt32 turns the scalar into 0 or 1, and 1 aborts with MP_Mip_00010.
            int returnVal = Convert.ToInt32(cmd.ExecuteScalar());

            if (returnVal == 1)
            {
                throw new BusinessException("MP_Mip_00010");
            }
        }

        private void CheckInProductionLevel()
        {
            // Selects 1 when this user has a source row with a BOM, the AppointLevel production
            // type and inProductionLevel 51079. The table is filtered by user only, not by voucher
            // type.
            string sql = "if exists(Select 1 from MP_MultiIntoProductionSource_b_Temp where idUser = @IdUser and idbom is not null and inProductionType = {0} and inProductionLevel = 51079) SELECT 1 ELSE SELECT 0";
            // string.Format puts the AppointLevel Id into the SQL text, while the user ID stays a
            // parameter.
            sql = string.Format(sql, SCMEnum.InProductionType.AppointLevel.Id);
            SqlCommand cmd = DBSessionFactory.getDBSession().Command as SqlCommand;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@IdUser", idUser);
            int returnVal = Convert.ToInt32(cmd.ExecuteScalar());

            if (returnVal == 1)
            {
                throw new BusinessException("MP_Mip_00011");
            }
        }

        /// <summary>
        /// 查询可用量
        /// </summary>
        public void QueryAq()
        {
            // The factory picks a query implementation from the options, and the same options are
            // then passed to its Query.
            AvialableQualityQueryFactory.Create(option).Query(option);

            MipBomDeductAq mipBomDeductAq = new MipBomDeductAq(idUser, voucherTypeCode, option);
            // The deduction runs after the query, with the same user, voucher type code and
            // options.
            mipBomDeductAq.GetDeductAq();

        }

        /// <summary>
        /// 可用量分配
        /// </summary>
        public void Distribute()
        {
            MipBomAqDistributor distributor = new MipBomAqDistributor(idUser, voucherTypeCode, option);

            // Step 3 builds a new distributor for each run from the same user, voucher type code
            // and options as the other steps.
            distributor.Distribute();
        }

        /// <summary>
        /// 生成运算结果
        /// </summary>
        public void GenerateResults()
        {
            MipResultFromBomItemGenerator generator = new MipResultFromBomItemGenerator(idUser, voucherTypeCode, option);
            // Step 4. The result rows it produces are what AddStopWatch_GenerateResults counts
            // afterwards.
            generator.Generate();
        }

        public void GenerateProductionData()
        {
            MipGenerateProductionData generator = new MipGenerateProductionData(idUser, voucherTypeCode, option);
            // Step 5. Its output is timed afterwards from MP_MultiIntoProductionDest_b_Temp by
            // AddStopWatch_GenerateSuggestion.
            generator.Generate();
        }
        #endregion
    }
}
