/*
 * Answers read-only questions about sale orders: the lookup used when another voucher is triggered
 * from an order, whether an order is blocked from association by received amounts, which
 * downstream steps have run, and delivery early warnings as counts or row lists. Most query paths
 * build an OQL where text from fixed conditions plus the data-authority fragment for "SA", "SA03",
 * "FindDetail", then pass fields and that text to base.Be.FindDetailTable. The delivery-warning
 * filter is written out three times, in GetSaleEarlyWarningCountReal, SaleEarlyWarning(fields,
 * whereOql2) and GetSaleEarlyWarningCondition, so a rule change must be made in each.
 * Caller-supplied sort text goes through IsOrderByList before it is appended. Warning rows are
 * graded in memory against the login date after the query returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SM.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Mutex.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.VoucherDesign.DTO;
using Ufida.T.BAP.BusinessApplication.DataAuth;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.UA.SA;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.DistributionExecution.BP;
using Ufida.T.AA.DTO;
using Ufida.T.AA.FI.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.PRT.Interface;
using Ufida.T.NotifyQueryModel.Interface;
using Ufida.T.AA.FI;
using Ufida.T.AA.BankStatement.DTO;
using Ufida.T.AA.BankStatement.Interface;
using Ufida.T.BAP.BusinessApplication.Implement;
using Ufida.T.GL.GLBase.Interface;
using Ufida.T.AA.Bank.Interface;
using Ufida.T.ProcessCenter.Interface;
using Ufida.T.CenterPubHead.Involice.TaxJsonClass;
using Ufida.T.CenterPubHead.Involice.TJson;
using Ufida.T.SM.VoucherSetting.BP;
using Ufida.T.CenterPubHead.Distribution.BP;
using Ufida.T.ARAP.Interface;
using Ufida.T.CenterPubHead.Involice.Interface;
using Ufida.T.ML.BISADLevelConfig.Interface;
using Ufida.T.ML.BISADLevelConfig.DTO;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.Receivable.Interface;
using Ufida.T.Payable.Interface;
using Ufida.T.AR.Interface;
using Ufida.T.AP.Interface;
using Ufida.T.ML.Reference.Interface;
using Ufida.T.ML.Reference.DTO;
using Ufida.T.BAP.BusinessApplication.QueryDataAuth;
using Ufida.T.EAP.DataAuth.CollectSQL.Entity;
using Ufida.T.EAP.DataAuth.CollectSQL.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.LM.DTO;
using Ufida.T.PU.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.LM.Interface;
using Ufida.T.BAP.Base.Interface;
using Ufida.T.GL.GLBaseUtil.Helper;
using Ufida.T.UA.Jason.SA.Service;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.SystemObject.Common;
using Ufida.T.PU.Interface;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.UI;
using Ufida.T.SA.Manager;
using Ufida.T.PU.BE;
using Ufida.T.ST.Interface;
using Ufida.T.MP.Interface;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售订单
    /// </summary>
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder,SaleOrderDTO,SaleOrderDetailDTO>
    {
        /// <summary>
        /// 询触发凭证用查询方法
        /// </summary>
        /// <returns></returns>
        public UFTable FindByRelation(object sourceVoucherId,
            VoucherTypeDTO voucherTypeDTO,
            string fields, string whereOql, string orderFields, int type)
        {

            // An empty where is seeded with " 1=1 " so that every later piece can be joined with a
            // leading " and " and still form valid condition text.
            if (whereOql == string.Empty)
            {
                whereOql += " 1=1 ";
            }

            // The factory chooses the lookup by voucherTypeDTO; the returned object supplies the
            // clause that ties sale orders to sourceVoucherId.
            IFindSaleOrderByRelation findByRelation = FindSaleOrderByRelationFactory.GetFindByRelationInstance(voucherTypeDTO);

            // 数据权限
            string opDataAuth = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");

            if (whereOql == string.Empty)
            {
                whereOql += opDataAuth;
            }
            else
            {
                // The data-authority fragment is appended only when non-empty, so with no
                // restriction the text stays " 1=1 " and gains no dangling " and ".
                whereOql += opDataAuth == string.Empty ? string.Empty : " and " + opDataAuth;
            }

            // type 4 means sourceVoucherId identifies a source detail line, so the detail-level
            // condition is used; every other value of type uses the voucher-level condition.
            if (type == 4)
            {
                whereOql = whereOql + " and " + findByRelation.GetFindConditionBySourceDetailId(sourceVoucherId);
            }
            else
            {
                whereOql = whereOql + " and " + findByRelation.GetFindCondition(sourceVoucherId);
            }

            // orderFields must not be null: null is not equal to string.Empty, so it reaches
            // IsOrderByList, where orderFields.Split throws a NullReferenceException. An empty
            // string means no ordering.
            if (orderFields != string.Empty)
            {
                // Only comma-separated column names with an optional asc or desc get into the
                // text; anything else throws an ArgumentException whose message is "orderFields".
                if (!IsOrderByList(orderFields))
                {
                    throw new ArgumentException("orderFields");
                }
                whereOql = whereOql + " order by " + orderFields;
            }

            // The order by clause travels inside the where string, so FindDetailTable receives
            // condition and ordering as one piece of text.
            UFTable result = base.Be.FindDetailTable(fields, whereOql);
            
            return result;
        }
        /// <summary>
        /// 查询之前已经判断收款金额
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool GetCanAssociation(string id)
        {
            // Any carry-forward mode other than "0" skips the check entirely and allows
            // association.
            string ArapArithad = SCMOption.GetAccValue("ARAP", "CarryForward_ArapMode");
            if (ArapArithad != "0")
            {
                return true;
            }
            long saleOrderId;
            // An id that is not a valid long also allows association instead of failing.
            if (!long.TryParse(id, out saleOrderId))
            {
                return true;
            }
            // The left join keeps the carried-forward order row even when no receive/payment row
            // with idvouchertype 43 points at it; arapId is then null. Only orders flagged
            // iscarriedforwardin = 1 produce a row, and isnull turns a missing amount into 0.
            string oql = @"select isnull(sa_saleorder.OrigReceiveAmount,0) as OrigReceiveAmount, ARAP_ReceivePayment.id as arapId
                            from sa_saleorder left join ARAP_ReceivePayment on ARAP_ReceivePayment.sourceVoucherID = sa_saleorder.id and ARAP_ReceivePayment.idvouchertype = 43
                            where sa_saleorder.iscarriedforwardin = 1 and sa_saleorder.id = " + saleOrderId;
            DataTable dt = DBSessionFactory.getDBSession().findDataTable(oql);
            // No row means the order is not carried forward or does not exist, and the method
            // falls through to true.
            if (dt != null && dt.Rows.Count > 0)
            {
                object arapId = dt.Rows[0]["arapId"];
                // Only the first row is inspected. Example: OrigReceiveAmount 500 with no matching
                // receive/payment row returns false; 500 with a matching row, or 0 with none,
                // returns true.
                if (decimal.Parse(dt.Rows[0]["OrigReceiveAmount"].ToString()) > 0)
                {
                    if (arapId == null || arapId == DBNull.Value)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 获取销售订单执行情况
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        public Dictionary<string, bool> GetSaleOrderExecution(SaleOrderDTO saleOrderDTO)
        {
            // All six checks run on every call, so this always costs two detail queries
            // (IsSaleExecuted) and one service call (IsGenerateVoucherAudit); the key strings are
            // what callers read the flags by.
            return new Dictionary<string, bool>
            {
                { "IsSaleExecuted", IsSaleExecuted(saleOrderDTO)},
                { "IsPurchaseExecuted",IsPurchaseExecuted(saleOrderDTO)},
                { "IsMPExecuted", IsMPExecuted(saleOrderDTO)},
                { "IsPRA", IsPRA(saleOrderDTO)},
                {"IsMRP", IsMRP(saleOrderDTO)},
                {"IsGenerateVoucherAudit", IsGenerateVoucherAudit(saleOrderDTO)}
            };
        }
        /// <summary>
        /// 是否已经发货，退货
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        private bool IsSaleExecuted(SaleOrderDTO saleOrderDTO)
        {
            // Matches detail rows whose source is this order and whose source voucher type has
            // code SA03. The same OqlCommand is reused for both searches, so both DTOs must expose
            // sourceVoucherId and idsourcevouchertype.
            string cond = string.Format("sourceVoucherId='{0}' and idsourcevouchertype in (select id from SM_VoucherType where code in (N'SA03')) ", saleOrderDTO.ID);
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = "sourceVoucherId";
            oql.WhereOql = cond;
            // The first search runs against RDRecordDetailDTO, the second against
            // SaleDeliveryDetailDTO.
            UFTable ufTable = new NewDTOPersister().SearchTable(new RDRecordDetailDTO(), oql);

            oql.SelectOql = "sourceVoucherId";
            UFTable dDTable = new NewDTOPersister().SearchTable(new SaleDeliveryDetailDTO(), oql);
            // Both searches always run before either count is checked; a single row in either
            // table makes the result true.
            if (ufTable.Count > 0)//如果存在直运销售出库单则显示
            {
                return true;
            }
            if (dDTable.Count > 0)//如果存在直运销售发货单则显示
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 询价执行情况
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        private bool IsPurchaseExecuted(SaleOrderDTO saleOrderDTO)
        {
            // Returns true at the first detail with a positive main-unit or second-unit purchase
            // quantity; an order with no details returns false.
            foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if ((detailDTO.PurchaseQuantity > 0) || (detailDTO.PurchaseQuantity2 > 0))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 生产执行情况
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        private bool IsMPExecuted(SaleOrderDTO saleOrderDTO)
        {
            // Same scan as the purchase check, using the manufacture quantities in either unit.
            foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if ((detailDTO.ManufactureQuantity > 0) || (detailDTO.ManufactureQuantity2 > 0))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否按PR生成RA
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        private bool IsPRA(SaleOrderDTO saleOrderDTO)
        {
            // True as soon as one detail has HasPRA set; no details gives false.
            foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if (detailDTO.HasPRA)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否按PR按存货生成MRP
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        private bool IsMRP(SaleOrderDTO saleOrderDTO)
        {
            // True as soon as one detail has HasMRP set; no details gives false.
            foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if (detailDTO.HasMRP)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否已经生成审核时合同
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        private bool IsGenerateVoucherAudit(SaleOrderDTO saleOrderDTO)
        {
            // The exception is the signal here: if ExtendValidateUpdate throws, the order counts
            // as already having the audit-time voucher and true is returned. If the service does
            // not implement IArapExtendPrepay, the as cast yields null, the call throws inside the
            // try, and the result is also true.
            try
            {
                (ServiceFactory.getService() as IArapExtendPrepay).ExtendValidateUpdate(saleOrderDTO);
            }
            catch
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 取得销售单预警数量
        /// </summary>
        /// <param name="forcastWarningQuery"></param>
        /// <returns></returns>
        public int GetSaleEarlyWarningCount(ForcastWarningQuery forcastWarningQuery)
        {
            // Stays 0 when warnings are disabled (the query method returns null), the table has no
            // rows, the cell is DBNull, or the value does not parse as an int.
            int count = 0;
            Ufida.T.EAP.Data.UFTable ufTable = GetSaleEarlyWarningCountReal(forcastWarningQuery);
            if (ufTable != null && ufTable.DataTable.Rows.Count > 0)
            {
                // The query selects only count(1) as cnt, so the single cell at row 0, column 0
                // holds the count.
                object obj = ufTable.DataTable.Rows[0][0];
                if (obj != null && obj != DBNull.Value)
                {
                    int.TryParse(obj.ToString(), out count);
                }
            }
            return count;
        }

        private Ufida.T.EAP.Data.UFTable GetSaleEarlyWarningCountReal(ForcastWarningQuery forcastWarningQuery)
        {
            string whereOql = string.Empty;
            string warningDays = string.Empty;

            // The reference day is the login date, not the machine clock, so warnings follow the
            // business date the user logged in with.
            DateTime loginDate = SCMDate.GetLoginDate();
            // With delivery warnings switched off, null goes back to GetSaleEarlyWarningCount,
            // which reports 0.
            if (!SCMOption.UseDeliveryWarning())
            {
                return null;
            }
            warningDays = SCMOption.GetDeliveryWarningDays().ToString();

            List<string> conditionList = new List<string>();
            if (!string.IsNullOrEmpty(whereOql))
            {
                conditionList.Add(whereOql);
            }

            // Keeps only effective orders, compared as the quoted string of the Effective state
            // id, and detail lines that are not closed.
            whereOql = " SaleOrder.voucherState = '" + VoucherState.Effective.Id.ToString() + "' and SaleOrderDetailDTO.isClose = 0 ";
            conditionList.Add(whereOql);

            // Remaining quantity is Quantity minus delivered minus sold-out, with nulls taken as
            // 0; a line stays if either unit has something left. Example: Quantity 10,
            // deliveryQuantity 4, saleOutQuantity null gives 6, so the line stays.
            whereOql = " (((SaleOrderDetailDTO.Quantity - isnull(SaleOrderDetailDTO.deliveryQuantity,0) - isnull(SaleOrderDetailDTO.saleOutQuantity,0)) > 0) or ((SaleOrderDetailDTO.Quantity2 - isnull(SaleOrderDetailDTO.deliveryQuantity2,0) - isnull(SaleOrderDetailDTO.saleOutQuantity2,0)) >0) ) ";
            conditionList.Add(whereOql);

            whereOql = " SaleOrderDetailDTO.DeliveryDate is not null ";
            conditionList.Add(whereOql);

            // DATEDIFF counts days from the login day to the delivery date. With warningDays 3,
            // delivery three days after login gives 3 and is kept, four days gives 4 and is
            // dropped; past dates give negative numbers, so every overdue line is kept.
            whereOql = "  DATEDIFF(Day," + TPDateTime.ToSQL(loginDate, TPDateTime.ToSQLStyle.yyyy_MM_dd) + ",SaleOrderDetailDTO.DeliveryDate) <= " + warningDays;
            conditionList.Add(whereOql);

            whereOql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");
            if (!string.IsNullOrEmpty(whereOql))
            {
                conditionList.Add(whereOql);
            }

            if (conditionList.Count == 0)
            {
                conditionList.Add(" 1=1 ");
            }

            // The conditions are joined with " and " and lower-cased as a single string, quoted
            // literals and the data-authority fragment included.
            whereOql = string.Join(" and ", conditionList.ToArray());
            whereOql = whereOql.ToLower();

            // count(1) returns exactly one row with one column, which GetSaleEarlyWarningCount
            // reads.
            string fieldsql = "count(1) as cnt";
            return base.Be.FindDetailTable(fieldsql, whereOql);

        }
        /// <summary>
        /// 库存情况表预警
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="whereOql2"></param>
        /// <returns></returns>
        public UFTable SaleEarlyWarning(string fields, string whereOql2)
        {
            // Runs before the SCMEnum.GetEnumValue lookups in the row loop below.
            EnumUtil.InitEnum();

            string whereOql = string.Empty;
            string warningDays = string.Empty;

            DateTime loginDate = SCMDate.GetLoginDate();
            // When delivery warnings are off the method returns null, not an empty table.
            if (SCMOption.UseDeliveryWarning())
            {
                warningDays = SCMOption.GetDeliveryWarningDays().ToString();
                // Only an empty or null fields gets the default list; a caller-supplied list is
                // used as given, so it must yield the columns this method reads and removes later.
                if (string.IsNullOrEmpty(fields))
                {
                    #region 回填normalQuery

                    List<string> userDefinedCustomerFields = new List<string>();

                    INewUserDefineFieldsService userDefineFieldService = ServiceFactory.getService() as INewUserDefineFieldsService;
                    // Each custom field name is given a trailing comma so the pieces can be joined
                    // with no separator in front of the fixed text that follows.
                    foreach (string item in userDefineFieldService.GetUserDefineFieldsList("Partner", "PartnerDTO", UserDefineFieldsEnum.Normal))
                    {
                        userDefinedCustomerFields.Add("SaleOrder.Customer." + item + ",");
                    }

                    List<string> userDefinedInventoryFields = new List<string>();

                    foreach (string item in userDefineFieldService.GetUserDefineFieldsList("Inventory", "InventoryDTO", UserDefineFieldsEnum.Normal))
                    {
                        userDefinedInventoryFields.Add("Inventory." + item + ",");
                    }
                    List<string> userDefinedSaleOrderFields = new List<string>();

                    foreach (string item in userDefineFieldService.GetUserDefineFieldsList("SaleOrder", "SaleOrderDTO", UserDefineFieldsEnum.Normal))
                    {
                        userDefinedSaleOrderFields.Add("SaleOrder." + item + ",");
                    }
                    List<string> saleOrderDetailFields = new List<string>();
                    foreach (string item in userDefineFieldService.GetUserDefineFieldsList("SaleOrder", "SaleOrderDetailDTO", UserDefineFieldsEnum.Normal))
                    {
                        // Detail custom fields are aliased so they come back as columns named
                        // SaleOrderDetailDTO_<name>.
                        saleOrderDetailFields.Add("SaleOrderDetailDTO." + item + " as SaleOrderDetailDTO_" + item + ",");
                    }

                    // The list ends with constants 1 as EarlyWarningState and 2 as WarningDays;
                    // these only reserve the columns and are replaced after the query, and a row
                    // whose delivery day equals the login day keeps WarningDays 2.
                    fields = "SaleOrder.ID,SaleOrder.VoucherDate,SaleOrder.Code,"
                    + "SaleOrder.Customer.Name,SaleOrder.Department.Name,SaleOrder.Clerk.Name," +
                    "SaleOrder.Address," +
                    "SaleOrder.Currency.Name,SaleOrder.ExchangeRate,SaleOrder.Memo,"
                    + string.Join(string.Empty, userDefinedCustomerFields.ToArray())
                    + string.Join(string.Empty, userDefinedSaleOrderFields.ToArray())
                    + "SaleOrderDetailDTO.Inventory.Code,SaleOrderDetailDTO.Inventory.Name,SaleOrderDetailDTO.Inventory.Specification,"
                    + "SaleOrderDetailDTO.PartnerInventoryCode," +
                    "SaleOrderDetailDTO.FreeItem0 as freeItem0,SaleOrderDetailDTO.FreeItem1 as freeItem1,SaleOrderDetailDTO.FreeItem2 as freeItem2,"
                    + "SaleOrderDetailDTO.FreeItem3 as freeItem3,SaleOrderDetailDTO.FreeItem4 as freeItem4,"
                    + "SaleOrderDetailDTO.FreeItem5 as freeItem5,SaleOrderDetailDTO.FreeItem6 as freeItem6,SaleOrderDetailDTO.FreeItem7 as freeItem7,"
                    + "SaleOrderDetailDTO.FreeItem8 as freeItem8,SaleOrderDetailDTO.FreeItem9 as freeItem9,"
                    + string.Join(string.Empty, userDefinedInventoryFields.ToArray())
                    + "SaleOrderDetailDTO.Unit.Name,SaleOrderDetailDTO.Quantity as quantity,SaleOrderDetailDTO.unitExchangeRate,"
                    + "SaleOrderDetailDTO.Unit2.Name,SaleOrderDetailDTO.Quantity2 as Quantity2,"
                    + "SaleOrderDetailDTO.DeliveryDate,SaleOrderDetailDTO.OrigDiscountPrice as OrigDiscountPrice,SaleOrderDetailDTO.OrigDiscountAmount as OrigDiscountAmount,"
                    + "SaleOrderDetailDTO.ExecutedQuantity as ExecutedQuantity,SaleOrderDetailDTO.ExecutedQuantity2 as ExecutedQuantity2,"
                    + "(SaleOrderDetailDTO.Quantity - isnull(SaleOrderDetailDTO.deliveryQuantity,0) - isnull(SaleOrderDetailDTO.saleOutQuantity,0)) as UnExecutedQuantity,"
                    + "(SaleOrderDetailDTO.Quantity2 - isnull(SaleOrderDetailDTO.deliveryQuantity2,0) - isnull(SaleOrderDetailDTO.saleOutQuantity2,0)) as UnExecutedQuantity2,"
                    + "SaleOrderDetailDTO.id," + string.Join(string.Empty, saleOrderDetailFields.ToArray())
                    + "1 as EarlyWarningState, 2 as WarningDays ";

                    #endregion
                }

            }
            else
            {
                return null;
            }

            List<string> conditionList = new List<string>();
            if (!string.IsNullOrEmpty(whereOql))
            {
                conditionList.Add(whereOql);
            }

            // Same conditions as the count query, so the rows listed here are the ones that count
            // reported.
            whereOql = " SaleOrder.voucherState = '" + VoucherState.Effective.Id.ToString() + "' and SaleOrderDetailDTO.IsClose = 0";
            conditionList.Add(whereOql);

            whereOql = " (((SaleOrderDetailDTO.Quantity - isnull(SaleOrderDetailDTO.deliveryQuantity,0) - isnull(SaleOrderDetailDTO.saleOutQuantity,0)) > 0) or ((SaleOrderDetailDTO.Quantity2 - isnull(SaleOrderDetailDTO.deliveryQuantity2,0) - isnull(SaleOrderDetailDTO.saleOutQuantity2,0)) >0) ) ";
            conditionList.Add(whereOql);

            whereOql = " SaleOrderDetailDTO.DeliveryDate is not null ";
            conditionList.Add(whereOql);

            whereOql = "  DATEDIFF(Day," + TPDateTime.ToSQL(loginDate, TPDateTime.ToSQLStyle.yyyy_MM_dd) + ",SaleOrderDetailDTO.DeliveryDate) <= " + warningDays;
            conditionList.Add(whereOql);

            /////////数据权限
            whereOql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");
            if (!string.IsNullOrEmpty(whereOql))
            {
                conditionList.Add(whereOql);
            }


            if (conditionList.Count == 0)
            {
                conditionList.Add(" 1=1 ");
            }

            whereOql = string.Join(" and ", conditionList.ToArray());
            whereOql = whereOql.ToLower();
            if (string.IsNullOrEmpty(whereOql2))
            {
                // With no sort given, rows are ordered by delivery date and then order code.
                whereOql2 += "order by DeliveryDate ASC, SaleOrder_Code ASC";
            }
            // The sort text is turned into DataView form: "order by SaleOrder.Code desc" becomes "
            // SaleOrder_Code desc", matching how dotted fields are named as columns. Replace is
            // case-sensitive, so only a lower-case "order by" is stripped.
            whereOql2 = whereOql2.Replace("order by", string.Empty).Replace(".", "_");

            UFTable ufTable = new UFTable();

            // The result must contain EarlyWarningState and WarningDays, or Columns.Remove throws,
            // and the loop below reads DeliveryDate and SaleOrder_ID; the default field list
            // provides all of these.
            ufTable = base.Be.FindDetailTable(fields, whereOql);
            System.Data.DataTable dataTable = ufTable.DataTable;
            // The placeholder columns are dropped and re-added so that EarlyWarningState becomes a
            // string column and WarningDays an Int32 column; re-added columns start empty for
            // every row.
            dataTable.Columns.Remove("EarlyWarningState");
            dataTable.Columns.Add("EarlyWarningState");

            dataTable.Columns.Remove("WarningDays");
            dataTable.Columns.Add("WarningDays", typeof(Int32));

            dataTable.Columns.Add("URL");
            dataTable.Columns.Add("targetVoucherTypeCode");

            IMenuService menuService = ServiceFactory.getService() as IMenuService;

            // voucherName comes from the SA03 menu entry and is appended to each link; the path
            // used for the link is the fixed edit page set on the next line.
            string url = ((MenuDTO)menuService.GetMenuNameByCode("SA03")).RequestUrl;
            string voucherName = ((MenuDTO)menuService.GetMenuNameByCode("SA03")).Name;
            url = "SA/SaleOrder/SaleOrderEdit.aspx";
            if (url != null)
            {
                // Any "?SourceType=FromMenu" suffix is removed before the report query string is
                // appended.
                url = url.Replace("?SourceType=FromMenu", string.Empty);
            }
            url += "?SourceType=FromReport&ID=";
            // URL and target code are cleared first, so a row whose delivery date cannot be read
            // is kept with empty link fields and no state.
            foreach (DataRow item in dataTable.Rows)
            {
                item["URL"] = string.Empty;
                item["targetVoucherTypeCode"] = string.Empty;
                DateTime deliveryDate = DateTime.Now;
                try
                {
                    deliveryDate = TPDateTime.DBToDateTime(item["DeliveryDate"]);
                }
                catch
                {
                    continue;
                }
                // Delivery later than the login day is graded "00", the same day "01", and earlier
                // "02".
                int compareValue = DateTime.Compare(deliveryDate.Date, loginDate);
                if (compareValue > 0)
                {
                    item["EarlyWarningState"] = SCMEnum.GetEnumValue("EarlyWarning", "00");
                }
                else if (compareValue == 0)
                {
                    item["EarlyWarningState"] = SCMEnum.GetEnumValue("EarlyWarning", "01");
                }
                else
                {
                    item["EarlyWarningState"] = SCMEnum.GetEnumValue("EarlyWarning", "02");
                }

                // WarningDays is the absolute day gap. Example: delivery three days after login
                // gives t.Days -3, stored as 3; a delivery two days overdue gives 2. On the same
                // day the column is left empty.
                TimeSpan t = loginDate - deliveryDate.Date;
                int dayDiff = t.Days;
                if (dayDiff != 0)
                {
                    item["WarningDays"] = Math.Abs(dayDiff);
                }

                //销售订单的发出商品预警，填充URL
                item["URL"] = url + item["SaleOrder_ID"].ToString() + "|" + voucherName;
                item["targetVoucherTypeCode"] = "SA03";
            }
            // The sort affects only the DefaultView; the DataTable rows stay in query order.
            ufTable.DataTable.DefaultView.Sort = whereOql2;

            return ufTable;
        }

        /// <summary>
        /// 销售订单的发出商品预警，填充URL 通知中心专用
        /// </summary>
        /// <param name="forcastWarningQuery"></param>
        /// <returns></returns>
        public Ufida.T.EAP.Data.UFTable SaleEarlyWarning(Ufida.T.PRT.Interface.ForcastWarningQuery forcastWarningQuery)
        {
            // resultUfTable is returned as created here when warnings are disabled, so callers get
            // an empty result rather than null.
            string fields = forcastWarningQuery.SelectFields;
            string orderFields = forcastWarningQuery.OrderByFields;
            Ufida.T.EAP.Data.UFTable resultUfTable = new Ufida.T.EAP.Data.UFTable();

            //需要判断是否启用销售管理预警
            if (SCMOption.UseDeliveryWarning())
            {
                // Either the default field list or the caller's list with the computed column
                // names removed, so adding them after the query cannot clash.
                fields = GetSaleEarlyWarningAllFields(fields);
                DateTime loginDate = SCMDate.GetLoginDate();
                // The shared builder returns the lower-cased warning conditions with no ordering;
                // ordering is appended below.
                string whereOql = GetSaleEarlyWarningCondition(loginDate);

                //进入消息穿透页面
                string earlyWarningValue = string.Empty;
                // In message drill-down mode the saved search plan adds its own where text, and
                // its EarlyWarningState begin value is kept for filtering in memory, because that
                // state is only computed after the query.
                if (forcastWarningQuery.IsMessagePattern && null != forcastWarningQuery.SearchPlanInfoForMessage)
                {
                    ISearchService searchService = ServiceFactory.getService() as ISearchService;
                    string earlyWarningWhereOql = searchService.GetSearchPlanSQLWhere(forcastWarningQuery.SearchPlanInfoForMessage);
                    if (earlyWarningWhereOql != string.Empty)
                    {
                        whereOql = whereOql + " and " + earlyWarningWhereOql;
                    }
                    if (null != forcastWarningQuery.SearchPlanInfoForMessage.SearchPlanItems["EarlyWarningState"])
                    {
                        earlyWarningValue = forcastWarningQuery.SearchPlanInfoForMessage.SearchPlanItems["EarlyWarningState"].BeginValue;
                    }
                }

                if (string.IsNullOrEmpty(orderFields))
                {
                    // Default ordering is delivery date, then order code; a caller's ordering must
                    // pass IsOrderByList or an ArgumentException with message "OrderByFields" is
                    // thrown.
                    whereOql += " order by saleorderdetaildto.DeliveryDate ASC, SaleOrder.Code ASC";
                }
                else
                {
                    if (!IsOrderByList(orderFields))
                    {
                        throw new ArgumentException("OrderByFields");
                    }
                    whereOql += " order by " + orderFields;
                }

                UFTable ufTable = base.Be.FindDetailTable(fields, whereOql);

                // The three computed columns are added empty to the queried table before grading.
                ufTable.DataTable.Columns.Add("EarlyWarningState");
                ufTable.DataTable.Columns.Add("WarningDays");
                ufTable.DataTable.Columns.Add("targetVoucherTypeCode");

                // The result gets a new table with the same column names and types, and only rows
                // that pass every filter are copied into it.
                resultUfTable.DataTable = new System.Data.DataTable();

                foreach (DataColumn dataColumn in ufTable.DataTable.Columns)
                {
                    resultUfTable.DataTable.Columns.Add(dataColumn.ColumnName, dataColumn.DataType);
                }

                foreach (DataRow item in ufTable.DataTable.Rows)
                {
                    DateTime deliveryDate = DateTime.Now;
                    try
                    {
                        // The default field list aliases the delivery date to this column name. If
                        // caller fields do not produce it, the indexer throws inside the try,
                        // every row is skipped, and the result is empty.
                        deliveryDate = TPDateTime.DBToDateTime(item["SaleOrderDetailDTO_DeliveryDate"]);
                    }
                    catch
                    {
                        // Unlike the other overload, rows with an unreadable delivery date are
                        // left out of the result.
                        continue;
                    }

                    int compareValue = DateTime.Compare(deliveryDate.Date, loginDate);
                    if (earlyWarningValue != string.Empty)
                    {
                        // A requested state keeps only matching rows: "00" keeps deliveries after
                        // the login day, "01" the same day, "02" earlier days.
                        if ((earlyWarningValue == "00" && compareValue <= 0)
                            || (earlyWarningValue == "01" && compareValue != 0)
                            || (earlyWarningValue == "02" && compareValue >= 0))
                        {
                            continue;
                        }
                    }
                    if (ufTable.DataTable.Columns.Contains("EarlyWarningState"))
                    {
                        if (compareValue > 0)
                        {
                            item["EarlyWarningState"] = SCMEnum.GetEnumValue("EarlyWarning", "00");
                        }
                        else if (compareValue == 0)
                        {
                            item["EarlyWarningState"] = SCMEnum.GetEnumValue("EarlyWarning", "01");
                        }
                        else
                        {
                            item["EarlyWarningState"] = SCMEnum.GetEnumValue("EarlyWarning", "02");
                        }
                    }

                    if (ufTable.DataTable.Columns.Contains("WarningDays"))
                    {
                        // When delivery is on the login day WarningDays stays empty here, while
                        // the other overload leaves it at 2.
                        TimeSpan t = loginDate - deliveryDate.Date;
                        int dayDiff = t.Days;
                        if (dayDiff != 0)
                        {
                            item["WarningDays"] = Math.Abs(dayDiff);
                        }
                    }

                    if (ufTable.DataTable.Columns.Contains("targetVoucherTypeCode"))
                    {
                        item["targetVoucherTypeCode"] = "SA03";
                    }

                    // ImportRow copies the graded row, its values included, into the result table.
                    resultUfTable.DataTable.ImportRow(item);

                }


            }

            return resultUfTable;
        }

        /// <summary>
        /// 获取销售订单预警的where条件
        /// </summary>
        /// <param name="loginDate"></param>
        /// <returns></returns>
        public string GetSaleEarlyWarningCondition(DateTime loginDate)
        {
            string whereOql = string.Empty;
            // This builder does not check whether warnings are enabled;
            // SaleEarlyWarning(ForcastWarningQuery) checks that before calling it.
            int warningDays = SCMOption.GetDeliveryWarningDays();

            List<string> conditionList = new List<string>();
            if (!string.IsNullOrEmpty(whereOql))
            {
                conditionList.Add(whereOql);
            }

            whereOql = " SaleOrder.voucherState = '" + VoucherState.Effective.Id.ToString() + "' and SaleOrderDetailDTO.IsCLose = 0 ";
            conditionList.Add(whereOql);

            whereOql = " (((SaleOrderDetailDTO.Quantity - isnull(SaleOrderDetailDTO.deliveryQuantity,0) - isnull(SaleOrderDetailDTO.saleOutQuantity,0)) > 0) or ((SaleOrderDetailDTO.Quantity2 - isnull(SaleOrderDetailDTO.deliveryQuantity2,0) - isnull(SaleOrderDetailDTO.saleOutQuantity2,0)) >0) ) ";
            conditionList.Add(whereOql);

            whereOql = " SaleOrderDetailDTO.DeliveryDate is not null ";
            conditionList.Add(whereOql);

            // Same day window as the other builders: DATEDIFF from the login day to the delivery
            // date must not exceed the configured warning days, so overdue lines always qualify.
            whereOql = "  DATEDIFF(Day," + TPDateTime.ToSQL(loginDate, TPDateTime.ToSQLStyle.yyyy_MM_dd) + ",SaleOrderDetailDTO.DeliveryDate) <= " + warningDays.ToString();
            conditionList.Add(whereOql);


            whereOql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");
            if (!string.IsNullOrEmpty(whereOql))
            {
                conditionList.Add(whereOql);
            }


            if (conditionList.Count == 0)
            {
                conditionList.Add(" 1=1 ");
            }

            // Returned lower-cased and without ordering, so callers can append " and ..." or "
            // order by ..." to it.
            whereOql = string.Join(" and ", conditionList.ToArray());
            whereOql = whereOql.ToLower();

            return whereOql;
        }

        /// <summary>
        /// Each comma-separated item must split on whitespace into one or two tokens: a name of
        /// letters, digits, underscores or dots, and optionally asc or desc in any case.
        /// "DeliveryDate desc, SaleOrder.Code" passes; "Code;x" fails on the semicolon; an empty
        /// string or a trailing comma fails because it yields an item with no tokens.
        /// </summary>
        internal static bool IsOrderByList(string orderFields)
        {
            foreach (string item in orderFields.Split(','))
            {
                string[] parts = item.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2)
                {
                    return false;
                }
                if (!parts[0].All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                {
                    return false;
                }
                if (parts.Length == 2
                    && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                    && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the computed warning column names to the expression or constant each stands for in
        /// a query; EarlyWarningState has no expression, WarningDays is the constant 2, and the two
        /// remaining-quantity names carry the same subtraction used in the conditions.
        /// </summary>
        private Dictionary<string, string> GetSaleEarlyWarningSpecialFields()
        {
            return new Dictionary<string, string>
            {
                { "EarlyWarningState", string.Empty}
                ,{ "WarningDays", "2"}
                ,{ "targetVoucherTypeCode", "'SA03'"}
                ,{ "UnExecutedQuantity", "(SaleOrderDetailDTO.Quantity - isnull(SaleOrderDetailDTO.deliveryQuantity,0) - isnull(SaleOrderDetailDTO.saleOutQuantity,0))"}
                ,{ "UnExecutedQuantity2", "(SaleOrderDetailDTO.Quantity2 - isnull(SaleOrderDetailDTO.deliveryQuantity2,0) - isnull(SaleOrderDetailDTO.saleOutQuantity2,0))"}
            };
        }

        /// <summary>
        /// Whitespace-only input counts as empty. The default list adds ids, maker and auditor, and
        /// aliases the delivery date as SaleOrderDetailDTO_DeliveryDate, which the notification
        /// overload reads; it has no placeholder columns, because that overload adds them after the
        /// query.
        /// </summary>
        private string GetSaleEarlyWarningAllFields(string fields)
        {
            if (string.IsNullOrWhiteSpace(fields))
            {
                #region 回填normalQuery

                List<string> userDefinedCustomerFields = new List<string>();

                INewUserDefineFieldsService userDefineFieldService = ServiceFactory.getService() as INewUserDefineFieldsService;
                foreach (string item in userDefineFieldService.GetUserDefineFieldsList("Partner", "PartnerDTO", UserDefineFieldsEnum.Normal))
                {
                    userDefinedCustomerFields.Add("SaleOrder.Customer." + item + ",");
                }

                List<string> userDefinedInventoryFields = new List<string>();

                foreach (string item in userDefineFieldService.GetUserDefineFieldsList("Inventory", "InventoryDTO", UserDefineFieldsEnum.Normal))
                {
                    userDefinedInventoryFields.Add("Inventory." + item + ",");
                }
                List<string> userDefinedSaleOrderFields = new List<string>();

                foreach (string item in userDefineFieldService.GetUserDefineFieldsList("SaleOrder", "SaleOrderDTO", UserDefineFieldsEnum.Normal))
                {
                    userDefinedSaleOrderFields.Add("SaleOrder." + item + ",");
                }
                List<string> saleOrderDetailFields = new List<string>();
                foreach (string item in userDefineFieldService.GetUserDefineFieldsList("SaleOrder", "SaleOrderDetailDTO", UserDefineFieldsEnum.Normal))
                {
                    saleOrderDetailFields.Add("SaleOrderDetailDTO." + item + " as SaleOrderDetailDTO_" + item + ",");
                }

                fields = "SaleOrder.ID,SaleOrder.VoucherDate,SaleOrder.Code,"
                + "SaleOrder.Customer.Id,SaleOrder.Customer.Name,"
                + "SaleOrder.Department.Id,SaleOrder.Department.Name,"
                + "SaleOrder.Clerk.Id,SaleOrder.Clerk.Name,"
                + "SaleOrder.Address,"
                + "SaleOrder.Currency.Name,SaleOrder.ExchangeRate,SaleOrder.Memo,"
                + "SaleOrder.Makerid,SaleOrder.Auditorid,"
                + string.Join(string.Empty, userDefinedCustomerFields.ToArray())
                + string.Join(string.Empty, userDefinedSaleOrderFields.ToArray())
                + "SaleOrderDetailDTO.Inventory.Code,SaleOrderDetailDTO.Inventory.Name,SaleOrderDetailDTO.Inventory.Specification,"
                + "SaleOrderDetailDTO.PartnerInventoryCode,"
                + "SaleOrderDetailDTO.FreeItem0,SaleOrderDetailDTO.FreeItem1,SaleOrderDetailDTO.FreeItem2,"
                + "SaleOrderDetailDTO.FreeItem3,SaleOrderDetailDTO.FreeItem4,"
                + "SaleOrderDetailDTO.FreeItem5,SaleOrderDetailDTO.FreeItem6,SaleOrderDetailDTO.FreeItem7,"
                + "SaleOrderDetailDTO.FreeItem8,SaleOrderDetailDTO.FreeItem9,"
                + string.Join(string.Empty, userDefinedInventoryFields.ToArray())
                + "SaleOrderDetailDTO.Unit.Name,SaleOrderDetailDTO.Quantity as quantity,SaleOrderDetailDTO.unitExchangeRate,"
                + "SaleOrderDetailDTO.Unit2.Name,SaleOrderDetailDTO.Quantity2 as Quantity2,"
                + "SaleOrderDetailDTO.DeliveryDate as SaleOrderDetailDTO_DeliveryDate,"
                + "SaleOrderDetailDTO.OrigDiscountPrice as OrigDiscountPrice,SaleOrderDetailDTO.OrigDiscountAmount as OrigDiscountAmount,"
                + "SaleOrderDetailDTO.ExecutedQuantity as ExecutedQuantity,SaleOrderDetailDTO.ExecutedQuantity2 as ExecutedQuantity2,"
                + "(SaleOrderDetailDTO.Quantity - isnull(SaleOrderDetailDTO.deliveryQuantity,0) - isnull(SaleOrderDetailDTO.saleOutQuantity,0)) as UnExecutedQuantity,"
                + "(SaleOrderDetailDTO.Quantity2 - isnull(SaleOrderDetailDTO.deliveryQuantity2,0) - isnull(SaleOrderDetailDTO.saleOutQuantity2,0)) as UnExecutedQuantity2,"
                + string.Join(string.Empty, saleOrderDetailFields.ToArray())
                + "SaleOrderDetailDTO.id";
                #endregion
            }
            else
            {
                //去除传参进来的固定字段
                List<string> tempFields = new List<string>();
                // Any entry containing EarlyWarningState, WarningDays, URL or
                // targetVoucherTypeCode anywhere, in any case, is dropped; this is a substring
                // match, so a field whose name merely contains "url" is dropped as well.
                foreach (string fields1 in fields.Split(','))
                {
                    if (!(fields1.IndexOf("EarlyWarningState", StringComparison.OrdinalIgnoreCase) > -1
                    || fields1.IndexOf("WarningDays", StringComparison.OrdinalIgnoreCase) > -1
                    || fields1.IndexOf("URL", StringComparison.OrdinalIgnoreCase) > -1
                    || fields1.IndexOf("targetVoucherTypeCode", StringComparison.OrdinalIgnoreCase) > -1))
                    {
                        tempFields.Add(fields1);
                    }
                }
                fields = string.Join(",", tempFields);
            }
            return fields;
        }

        #region 直运销售订单生成销售发票，采购发票

        /// <summary>
        /// 根据销售订单的来源单据类型获取生成采购订单，采购发票，销售发票，销售发票的查询条件
        /// </summary>
        /// <param name="saleOrderId"></param>
        /// <param name="destVoucherType"></param>
        /// <param name="destBusiType"></param>
        /// <returns></returns>

        public string GetGenerateVoucherConditon(object saleOrderId, VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType)
        {
            // The single-id and id-list forms differ only in how the orders are given; both pass
            // false as the last argument, so a caller that needs true must call the four-argument
            // form directly.
            return GetGenerateVoucherConditon(saleOrderId, destVoucherType, destBusiType, false);
        }

        /// <summary>
        /// 根据销售订单的来源单据类型获取生成采购订单，采购发票，销售发票，销售发票的查询条件
        /// </summary>
        /// <param name="saleOrderIds"></param>
        /// <param name="destVoucherType"></param>
        /// <param name="destBusiType"></param>
        /// <returns></returns>

        public string GetGenerateVoucherConditon(List<string> saleOrderIds, VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType)
        {
            return GetGenerateVoucherConditon(saleOrderIds, destVoucherType, destBusiType, false);
        }
        #endregion
    }
}
