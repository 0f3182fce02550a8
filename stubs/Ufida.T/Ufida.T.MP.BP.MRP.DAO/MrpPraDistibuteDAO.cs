// Stand-in for Ufida.T.MP.BP.MRP.DAO.MrpPraDistibuteDAO, which no part holds: the planning runs' work tables, kept in
// memory per user and voucher type. Load expands a bill of materials under the demand given (what the platform's
// BOM-tree procedures write into the work tables): one inventory line per item, lowest level last, its stock, and one
// demand line per use of the item, linked to its parent's line. The distributors read and write these tables.
// The platform's stored procedures (ExecuteProcedure, ExecuteScalar) are not rebuilt.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Ufida.T.MP.DTO;
using OpeationSku = Ufida.T.MP.BP.OpeationSku;

namespace Ufida.T.MP.BP.MRP.DAO
{
    public class MrpPraDistibuteDAO
    {
        /// <summary>A run's work tables.</summary>
        public class WorkTables
        {
            public readonly List<InventoryLine> Lines = new List<InventoryLine>();
            public readonly Dictionary<string, decimal> Stock = new Dictionary<string, decimal>();
            public readonly Dictionary<string, List<OpeationSku>> Oskus = new Dictionary<string, List<OpeationSku>>();
            public readonly List<StepMessageDTO> Steps = new List<StepMessageDTO>();
            public readonly List<object> StopWatches = new List<object>();
            public string DetailMemo;
        }

        /// <summary>A BOM line: <paramref name="Quantity"/> of the child makes <paramref name="Yield"/> of the parent.</summary>
        public class BomLine
        {
            public string Parent { get; set; }
            public string Child { get; set; }
            public decimal Quantity { get; set; }
            public decimal Yield { get; set; } = 1m;
        }

        /// <summary>The fields of OpeationSku that no work table holds.</summary>
        public static Dictionary<string, string> OperationSkuFilterFields = new Dictionary<string, string>
        {
            { "Sku", "Sku" }, { "Parent", "Parent" }, { "AvailableQuantity", "AvailableQuantity" }
        };

        private static readonly Dictionary<string, WorkTables> runs = new Dictionary<string, WorkTables>();
        private string key;

        public MrpPraDistibuteDAO()
        {
        }

        public MrpPraDistibuteDAO(object option)
        {
            ITimeAqOption timeAqOption = option as ITimeAqOption;
            if (timeAqOption != null)
            {
                key = Key(timeAqOption.IdUser, timeAqOption.VoucherTypeID);
            }
        }

        private static string Key(object idUser, object voucherType)
        {
            return Convert.ToString(idUser) + "|" + Convert.ToString(voucherType);
        }

        /// <summary>The work tables of the user's run of the voucher type (empty until loaded).</summary>
        public static WorkTables Tables(object idUser, object voucherType)
        {
            lock (runs)
            {
                WorkTables tables;
                if (!runs.TryGetValue(Key(idUser, voucherType), out tables))
                {
                    tables = new WorkTables();
                    runs[Key(idUser, voucherType)] = tables;
                }
                return tables;
            }
        }

        private WorkTables Run
        {
            get { return Tables(key == null ? null : key.Split('|')[0], key == null ? null : key.Split('|')[1]); }
        }

        /// <summary>
        /// Expands the BOM under each demand (item code, quantity, date) into the run's work tables, with the stock given.
        /// Items are ordered by their lowest level, so that a child's line comes after every line of its parents.
        /// </summary>
        public static WorkTables Load(object idUser, object voucherType, IList<BomLine> bom, IDictionary<string, decimal> stock, IList<Tuple<string, decimal, DateTime>> demand)
        {
            WorkTables tables = new WorkTables();
            lock (runs)
            {
                runs[Key(idUser, voucherType)] = tables;
            }
            foreach (KeyValuePair<string, decimal> item in stock)
            {
                tables.Stock[item.Key] = item.Value;
            }
            Dictionary<string, int> level = new Dictionary<string, int>();
            int id = 0;
            foreach (Tuple<string, decimal, DateTime> need in demand)
            {
                OpeationSku top = NewOsku(++id, need.Item1, null, null, bom);
                top.GrossDemand = need.Item2;
                top.DemandingDate = need.Item3;
                top.OperationDate = need.Item3;
                top.IsTop = 1;
                Expand(tables, top, 0, level, bom, ref id);
            }
            foreach (string code in level.OrderBy(l => l.Value).Select(l => l.Key))
            {
                tables.Lines.Add(new InventoryLine { InventoryCode = code, InventoryName = code });
                // The item's archive: made where it has a BOM, else bought.
                bool made = bom.Any(b => b.Parent == code);
                new Ufida.T.EAP.Domains.NewDTOPersister().SaveMultilayer(new Ufida.T.AA.DTO.InventoryDTO { ID = InventoryId(code), Code = code, Name = code, IsMadeSelf = made, IsPurchase = !made });
            }
            return tables;
        }

        private static OpeationSku NewOsku(int id, string code, OpeationSku parent, BomLine use, IList<BomLine> bom)
        {
            bool made = bom.Any(b => b.Parent == code);
            return new OpeationSku
            {
                ID = id,
                IdInventory = InventoryId(code),
                IdSku = code,
                IdComputeVoucher = 1,
                IdSourceDetailId = id,
                Parent = parent,
                RequiredQuantity = use == null ? 1m : use.Quantity,
                ProduceQuantity = use == null ? 1m : use.Yield,
                WasteRate = 0m,
                YieldRate = 1m,
                IsEnd = made ? 0 : 1,
                IsMadeSelf = made ? 1 : 0,
                IsPurchase = made ? 0 : 1,
                DemandingDate = parent == null ? DateTime.Today : parent.OperationDate,
                OperationDate = parent == null ? DateTime.Today : parent.OperationDate,
            };
        }

        /// <summary>The inventory's ID: a number that its code gives.</summary>
        public static int InventoryId(string code)
        {
            int id = 17;
            foreach (char c in code)
            {
                id = unchecked(id * 31 + c);
            }
            return id & 0x7fffffff;
        }

        private static void Expand(WorkTables tables, OpeationSku osku, int depth, Dictionary<string, int> level, IList<BomLine> bom, ref int id)
        {
            string code = Convert.ToString(osku.IdSku);
            int known;
            level[code] = level.TryGetValue(code, out known) ? Math.Max(known, depth) : depth;
            List<OpeationSku> list;
            if (!tables.Oskus.TryGetValue(code, out list))
            {
                tables.Oskus[code] = list = new List<OpeationSku>();
            }
            list.Add(osku);
            if (depth > bom.Count)
            {
                throw new InvalidOperationException("The bill of materials of " + code + " contains itself.");
            }
            foreach (BomLine use in bom.Where(b => b.Parent == code))
            {
                Expand(tables, NewOsku(++id, use.Child, osku, use, bom), depth + 1, level, bom, ref id);
            }
        }

        public List<InventoryLine> QueryInventoryLines()
        {
            return Run.Lines.Select(l => new InventoryLine { InventoryCode = l.InventoryCode, InventoryName = l.InventoryName }).ToList();
        }

        /// <summary>The user's lines of the voucher type; this DAO's later calls read the same run.</summary>
        public List<InventoryLine> QueryInventoryLines(string idUser, string voucherTypeCode)
        {
            key = Key(idUser, voucherTypeCode);
            return QueryInventoryLines();
        }

        public int CountByOsku()
        {
            return Run.Oskus.Values.Sum(l => l.Count);
        }

        public int CountByOsku(string idUser, string voucherTypeCode)
        {
            return Tables(idUser, voucherTypeCode).Oskus.Values.Sum(l => l.Count);
        }

        /// <summary>The line's one SKU (the item without free items), with its demand lines not loaded yet.</summary>
        public List<Sku> QuerySku(InventoryLine inventoryLine)
        {
            return new List<Sku> { new Sku { ID = inventoryLine.InventoryCode } };
        }

        public List<Sku> QuerySku(InventoryLine inventoryLine, string idUser, string voucherTypeCode)
        {
            return QuerySku(inventoryLine);
        }

        public List<OpeationSku> QueryOperationSkus(Sku sku, IMrpPraVoucher mrpPraVoucher)
        {
            return OperationSkus(Run, sku);
        }

        public List<OpeationSku> QueryOperationSkus(Sku sku, string idUser, string voucherTypeCode)
        {
            key = Key(idUser, voucherTypeCode);
            return OperationSkus(Run, sku);
        }

        private static List<OpeationSku> OperationSkus(WorkTables tables, Sku sku)
        {
            List<OpeationSku> list;
            return tables.Oskus.TryGetValue(Convert.ToString(sku.ID), out list) ? list.ToList() : new List<OpeationSku>();
        }

        /// <summary>The SKU's stock, as its available quantity; no live quantity is carried in from another run.</summary>
        public void GetAvailableQuantityAndLiveAvailableQuantity(Sku sku)
        {
            sku.AvailableQuantity = Stock(Run, sku);
            foreach (OpeationSku osku in sku.OperationSkus ?? new List<OpeationSku>())
            {
                osku.AvailableQuantity = sku.AvailableQuantity;
            }
        }

        /// <summary>A SKU's available quantity.</summary>
        public class Aq
        {
            public decimal Quantity { get; set; }
        }

        public Aq QueryAq(Sku sku)
        {
            return new Aq { Quantity = Stock(Run, sku) };
        }

        private static decimal Stock(WorkTables tables, Sku sku)
        {
            decimal quantity;
            return tables.Stock.TryGetValue(Convert.ToString(sku.ID), out quantity) ? quantity : 0m;
        }

        /// <summary>Writes the computed demand lines back over the SKU's lines.</summary>
        public void UpdateOperationSkus(List<OpeationSku> oskus)
        {
            WorkTables tables = Run;
            foreach (OpeationSku osku in oskus.Where(o => o != null))
            {
                List<OpeationSku> list = tables.Oskus[Convert.ToString(osku.IdSku)];
                int index = list.FindIndex(o => Convert.ToString(o.ID) == Convert.ToString(osku.ID));
                list[index] = osku;
            }
        }

        public void UpdateInventoryLine(InventoryLine inventoryLine)
        {
            WorkTables tables = Run;
            int index = tables.Lines.FindIndex(l => l.InventoryCode == inventoryLine.InventoryCode);
            tables.Lines[index] = inventoryLine;
        }

        /// <summary>The tables that hold the steps of the run's user (a DAO made without an option: the signed-in user's).</summary>
        private WorkTables StepTables
        {
            get { return Tables(key == null ? Ufida.T.EAP.DataStruct.Context.TPContext.Current.User?.UserID : key.Split('|')[0], null); }
        }

        public void UpdateStepMessage(StepMessageDTO message)
        {
            WorkTables tables = StepTables;
            lock (tables.Steps)
            {
                tables.Steps.RemoveAll(s => s.Step == message.Step && s.IsMRP == message.IsMRP);
                tables.Steps.Add(message);
            }
        }

        public List<StepMessageDTO> QuerySteps(bool isMrp)
        {
            WorkTables tables = StepTables;
            lock (tables.Steps)
            {
                return tables.Steps.Where(s => s.IsMRP == (isMrp ? 1 : 0)).OrderBy(s => s.Step).ToList();
            }
        }

        public void SetDetailMemo(string idVoucher)
        {
            Run.DetailMemo = idVoucher;
        }

        public bool IsPriUserDefDecmUsed(bool isPublic)
        {
            // The work tables hold no user-defined decimal fields.
            return false;
        }

        public void AddStopWatch(StopWatchDTO watch)
        {
            Run.StopWatches.Add(watch);
        }

        public void AddStopWatch(MpCommonStopWatchDTO watch)
        {
            Tables(watch.IdUser, watch.VoucherTypeCode).StopWatches.Add(watch);
        }

        public void ClearStopWatchData()
        {
            Run.StopWatches.Clear();
        }

        public void ClearStopWatchData(MpCommonStopWatchDTO watch)
        {
            Tables(watch.IdUser, watch.VoucherTypeCode).StopWatches.Clear();
        }

        /// <summary>"count,endTime" of the rows of the work table named: the demand lines.</summary>
        public string StopWatchStatisticsByTable(string tableName)
        {
            return CountByOsku() + "," + DateTime.Now.ToString("s");
        }

        public string StopWatchStatisticsByTable(string tableName, string idUser, string voucherTypeCode)
        {
            return CountByOsku(idUser, voucherTypeCode) + "," + DateTime.Now.ToString("s");
        }

        public string AddStopWatchByResult(string code, string name, IMrpPraVoucher mrpPraVoucher, bool isMerge, ref DateTime startTime)
        {
            return StopWatchStatisticsByTable(name);
        }

        public string AddStopWatchByResult(string code, string name, string idUser, string voucherTypeCode, bool isMerge, ref DateTime startTime)
        {
            return StopWatchStatisticsByTable(name, idUser, voucherTypeCode);
        }

        public string AddStopWatchByTraceOrRelation(string code, string name, IMrpPraVoucher mrpPraVoucher, bool isTrace, ref DateTime startTime)
        {
            return StopWatchStatisticsByTable(name);
        }

        public string AddStopWatchByPurchaseSuggestion(string code, string name, IMrpPraVoucher mrpPraVoucher, ref DateTime startTime)
        {
            return StopWatchStatisticsByTable(name);
        }

        public SqlParameter GetSqlParameter(string name, SqlDbType type, ParameterDirection direction, object value)
        {
            return new SqlParameter(name, type) { Direction = direction, Value = value ?? DBNull.Value };
        }

        /// <summary>Runs the given SQL on the data access.</summary>
        public void ExecuteNonQuery(string sql)
        {
            Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery(sql);
        }

        public void ExecuteProcedure(string procedure, List<SqlParameter> parameters)
        {
            throw new NotSupportedException("The stored procedure " + procedure + " is not rebuilt.");
        }

        public object ExecuteScalar(string procedure, List<SqlParameter> parameters)
        {
            throw new NotSupportedException("The stored procedure " + procedure + " is not rebuilt.");
        }

        public DataTable GetMergedResult(IMrpPraVoucher mrpPraVoucher)
        {
            throw new NotSupportedException("The merged results come from stored procedures, which are not rebuilt.");
        }

        public DataTable GetMergedResult(string idUser, string voucherTypeCode)
        {
            throw new NotSupportedException("The merged results come from stored procedures, which are not rebuilt.");
        }

        public void UpdateMergedResult(DataTable table, IMrpPraVoucher mrpPraVoucher)
        {
            throw new NotSupportedException("The merged results come from stored procedures, which are not rebuilt.");
        }

        public void UpdateMergedResult(DataTable table, string idUser, string voucherTypeCode)
        {
            throw new NotSupportedException("The merged results come from stored procedures, which are not rebuilt.");
        }

        private static readonly Dictionary<string, List<MpCommonProcessDTO>> processes = new Dictionary<string, List<MpCommonProcessDTO>>();

        /// <summary>The user's run of the voucher type: its five steps, in order, none started; kept for StepProcesses.</summary>
        public List<MpCommonProcessDTO> InitStepProcess(string idUser, string voucherTypeCode)
        {
            var steps = new List<MpCommonProcessDTO>();
            for (int step = 1; step <= 5; step++)
            {
                steps.Add(new MpCommonProcessDTO(idUser, voucherTypeCode) { Step = step });
            }
            lock (processes)
            {
                processes[Key(idUser, voucherTypeCode)] = steps;
            }
            return steps;
        }

        /// <summary>The steps of the user's last run of the voucher type, as the run set them; none before a run.</summary>
        public static List<MpCommonProcessDTO> StepProcesses(object idUser, string voucherTypeCode)
        {
            lock (processes)
            {
                List<MpCommonProcessDTO> steps;
                return processes.TryGetValue(Key(idUser, voucherTypeCode), out steps) ? new List<MpCommonProcessDTO>(steps) : new List<MpCommonProcessDTO>();
            }
        }

        public void UpdateStepProcess(MpCommonProcessDTO process)
        {
        }
    }
}
