/*
 * Builds and post-processes the MIP result rows in MP_Mip_Result for the current user and voucher
 * type when the summary comes from the BOM. GenerateResults runs the no-merge detail procedure and
 * then fills second-unit quantities on the detail rows. MergeResults runs the merge procedure
 * chosen by the merge option, renumbers the merged rows and fills their second-unit data.
 * SourceTrace traces sources and copies results and BOM relations into history tables. Every step
 * is scoped by the user ID and voucher type code, which the idUser and voucherTypeCode properties
 * read lazily from the option and then cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Ufida.T.BAP.Base;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SM.VoucherSetting.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// Overrides three hooks of AbstractResultGenerator and relies on the base class's option and
    /// mrpPraVoucher for the user, the voucher type and the voucher ID.
    /// </summary>
    public class MrpResultFromBomItemGenerator : AbstractResultGenerator
    {
        private int? _idUser;
        private string _voucherTypeCode;

        public MrpResultFromBomItemGenerator(IMrpPraVoucher mrpPraVoucher, SourceTypeEnum sourceVoucherType, ITimeAqOption option)
            : base(mrpPraVoucher, sourceVoucherType, option) { }


        /// <summary>
        /// Caches option.IdUser on first read and returns it as text. While the option's value is
        /// null, nothing is cached, the lookup repeats on every read and an empty string is
        /// returned.
        /// </summary>
        protected string idUser
        {
            get
            {
                if (!this._idUser.HasValue)
                {
                    this._idUser = option.IdUser;
                }
                return Convert.ToString(this._idUser);
            }
        }

        /// <summary>
        /// Resolves the code from option.VoucherTypeID once. If the cached code is null or empty,
        /// the lookup runs again on the next read.
        /// </summary>
        protected string voucherTypeCode
        {
            get
            {
                if (string.IsNullOrEmpty(this._voucherTypeCode))
                {
                    this._voucherTypeCode = SCMVoucherType.GetVoucherType(option.VoucherTypeID).Code;
                }
                return this._voucherTypeCode;
            }
        }

        /// 汇总表来自BOM、汇总来自订单设置为不合并
        protected override void GenerateResults()
        {
            //执行明细计算
            List<SqlParameter> sqlParams = new List<SqlParameter>();

            // Passes quantity precision, user ID and voucher type code to the no-merge procedure.
            sqlParams = this.GetParameters();
            CommonDAO dao = new CommonDAO();
            // The detail rows are written first. The quantity update that follows reads only rows
            // with mergetype 1, so it must run after this procedure.
            dao.ExecuteProcedure("MP_SP_MRP_ResultNoMerge", sqlParams);

            //更新汇总数量
            this.UpdateQulitity(true);
        }

        /// <summary>
        /// Each merge option picks one stored procedure. Afterwards the merged rows are renumbered
        /// and their second-unit data is filled, in that order.
        /// </summary>
        protected override void MergeResults(string optionMergeCd)
        {
            // The none option leaves the detail rows as they are: no merge procedure, renumbering
            // or quantity update runs.
            if (optionMergeCd == MrpResultMergeType.CodeOfNone)
            {
                return;
            }
            else
            {
                List<SqlParameter> sqlParams = this.GetParameters();

                CommonDAO dao = new CommonDAO();
                // The first two codes are compared case-sensitively with ==, the last two ignoring
                // case. An option that matches none of them runs no procedure but still reaches
                // the renumbering and the quantity update.
                if (optionMergeCd == MrpResultMergeType.CodeOfInventory)
                {
                    dao.ExecuteProcedure("MP_SP_MIP_ResultByInventory", sqlParams);

                }
                else if (optionMergeCd == MrpResultMergeType.CodeOfSourceVoucher)
                {
                    dao.ExecuteProcedure("MP_SP_MIP_ResultByInventoryAndSourceVoucher", sqlParams);
                }
                else if (MrpResultMergeType.CodeOfSourceVoucherDetail.Equals(optionMergeCd, StringComparison.OrdinalIgnoreCase))
                {
                    dao.ExecuteProcedure("MP_SP_MIP_ResultByInventoryAndSourceVoucherDetail", sqlParams);

                }
                else if (MrpResultMergeType.CodeOfRequirementType.Equals(optionMergeCd, StringComparison.OrdinalIgnoreCase))
                {
                    dao.ExecuteProcedure("MP_SP_MIP_ResultByInventoryAndSourceVoucherDetailRequirementAttribute", sqlParams);
                }


                //生成合并后的编号
                this.UpdateMergedResult();
                //更新汇总数量
                this.UpdateQulitity(false);
            }
        }

        /// <summary>
        /// 生成合并后的编号
        /// </summary>
        private void UpdateMergedResult()
        {
            CommonDAO dao = new CommonDAO();

            //查询建立了计算单据的需求计划
            DataTable dt = this.GetMergedResult(this.idUser, this.voucherTypeCode);

            int count = 0;
            // The code width is read from the SCM cache under the key made of the voucher type
            // code followed by the user ID. A missing or unparsable value leaves length at 0, so
            // codes are not padded: the seventh row gets 7.
            object iLength = SCMSystem.GetCacheValue(this.voucherTypeCode + this.idUser, "ResultCodeLength");
            int length = 0;
            if (iLength != null)
            {
                int.TryParse(iLength.ToString(), out length);
            }
            // Rows arrive sorted by inventory level, inventory code, demanding date and compute
            // voucher code, so codes run 1, 2, 3… in that order. With length 4, the seventh row
            // gets 0007.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                count++;
                dt.Rows[i]["CODE"] = count.ToString().PadLeft(length, '0');
            }

            // The renumbered table is written back before the voucher-id copy below runs.
            dao.UpdateMergedResult(dt, this.idUser, this.voucherTypeCode);
            //拆分结果单据的情况下，同时更新id

            string sql = @"
                            UPDATE mergeResult set mergeResult.IdVoucher=unMergeResult.IdVoucher 
                             FROM MP_Mip_Result mergeResult
                                     JOIN MP_Mip_Result unMergeResult
		                               ON unMergeResult.parentid = mergeResult.id
		                              AND unMergeResult.mergetype=1
                            WHERE mergeResult.mergetype !=1
                              AND mergeResult.IdVoucher IS NULL
                              AND mergeResult.iduser={0}
                              AND mergeResult.voucherTypeCode='{1}'
";
            // Each merged row (mergetype not 1) that still has no IdVoucher takes the IdVoucher of
            // a detail row (mergetype 1) whose parentid points to it.
            dao.ExecuteNonQuery(string.Format(sql, this.idUser, this.voucherTypeCode));
        }

        /// <summary>
        /// Returns the Id and Code of this user's result rows for the given voucher type that have
        /// both an MP_InventoryLine row for their inventory and an MP_MRP_b compute voucher. The
        /// inner joins leave out rows lacking either, so those rows are not renumbered.
        /// </summary>
        public DataTable GetMergedResult(string idUser, string voucherTypeCode)
        {
            string sql = @"SELECT Result.Id,Result.Code FROM {ResultTable} AS Result 
                            INNER JOIN MP_InventoryLine AS Line 
                            ON Result.IdInventory=Line.IdInventory 
                            INNER JOIN {MipComputeVoucher} AS ComputeVoucher 
                            ON Result.ComputerVoucherId=ComputeVoucher.Id
                            WHERE Result.idUser='{IdUser}' And Result.VoucherTypeCode = '{VoucherTypeCode}'
                            ORDER BY Line.InvLev, Line.InventoryCode, 
                            Result.DemandingDate,ComputeVoucher.Code";
            // Placeholders are swapped by plain text replacement. The user and voucher type values
            // go inside the quoted literals after their quotes are doubled.
            sql = sql.Replace("{ResultTable}", "MP_Mip_Result");
            sql = sql.Replace("{MipComputeVoucher}", "MP_MRP_b");
            sql = sql.Replace("{IdUser}", EscapeSqlLiteral(idUser));
            sql = sql.Replace("{VoucherTypeCode}", EscapeSqlLiteral(voucherTypeCode));
            return DBSessionFactory.getDBSession().findTable(sql).DataTable;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so that it is read as part of the literal, e.g. a'b
            // becomes a''b. Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 追踪、回填来源
        /// </summary>
        protected override void SourceTrace(string optionMergeCd)
        {
            CommonDAO dao = new CommonDAO();
            // Uses the same three base parameters as the other procedures, plus the two extra ones
            // added below for the trace procedure.
            List<SqlParameter> sqlParams = GetParameters();

            //数量精度
            sqlParams.Add(dao.GetSqlParameter("@exchangeRatePrecision", System.Data.SqlDbType.Int, System.Data.ParameterDirection.Input, SCMFormat.GetQuantityPrecision()));
            //固定拼接分隔符
            sqlParams.Add(dao.GetSqlParameter("@fixed", System.Data.SqlDbType.VarChar, System.Data.ParameterDirection.Input, "24"));

            // The history copy runs after the trace procedure, so it sees the traced results.
            dao.ExecuteProcedure("MP_SP_MIP_ResultTrace", sqlParams);

            //将MIP的数据写入到历史表中
            this.SaveResultToHistory();
        }
        /// <summary>
        /// 获取MIP计算参数
        /// </summary>
        /// <returns></returns>
        private List<SqlParameter> GetParameters()
        {
            CommonDAO dao = new CommonDAO();
            return new List<SqlParameter>(){      
                                                dao.GetSqlParameter("@QuantityPrecision", System.Data.SqlDbType.Int, System.Data.ParameterDirection.Input, SCMFormat.GetQuantityPrecision()),
                                                //当前控制台的用户
                                                dao.GetSqlParameter("@idUser", System.Data.SqlDbType.Int, System.Data.ParameterDirection.Input,  option.IdUser),
                                                //MIP业务类型
                                                dao.GetSqlParameter("@VoucherTypeCode", System.Data.SqlDbType.VarChar, System.Data.ParameterDirection.Input, voucherTypeCode)                                             
    };
        }
        /// <summary>
        /// 将MIP的数据写入来源单据写入到历史表中
        /// </summary>
        protected void SaveResultToHistory()
        {
            CommonDAO dao = new CommonDAO();
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams = new List<SqlParameter>();
            // The voucher type is looked up directly here instead of through the cached
            // voucherTypeCode property.
            VoucherTypeDTO voucherType = SCMVoucherType.GetVoucherType(option.VoucherTypeID);
            sqlParams.Add(dao.GetSqlParameter("@idUser", System.Data.SqlDbType.Int, System.Data.ParameterDirection.Input,  option.IdUser));
            sqlParams.Add(dao.GetSqlParameter("@VoucherTypeCode", System.Data.SqlDbType.VarChar, System.Data.ParameterDirection.Input, voucherType.Code));
            // The ID of mrpPraVoucher tags the history rows for this voucher.
            sqlParams.Add(dao.GetSqlParameter("@idVoucher", System.Data.SqlDbType.Int, System.Data.ParameterDirection.Input, mrpPraVoucher.ID));
            dao.ExecuteProcedure("MP_SP_MIP_SaveResultToHistory", sqlParams);

            // Copies this user's BOM relation rows for the option's voucher type into history,
            // stamping mrpPraVoucher.ID as their voucherID.
            string sql = @"INSERT INTO dbo.MP_BomRelation_History (ID,
                                        code,
                                        name,
                                        sequencenumber,
                                        InvLev,
                                        bomPath,
                                        realLevel,
                                        isEnd,
                                        IdRealParent,
                                        idTop,
                                        idBom,
                                        idChild,
                                        IdInventory,
                                        idSku,
                                        createdtime,
                                        idUser,
                                        voucherTypeID,
                                        voucherID)
                                    SELECT ID,
                                           code,
                                           name,
                                           sequencenumber,
                                           InvLev,
                                           bomPath,
                                           realLevel,
                                           isEnd,
                                           IdRealParent,
                                           idTop,
                                           idBom,
                                           idChild,
                                           IdInventory,
                                           idSku,
                                           createdtime,
                                           idUser,
                                           voucherTypeID,
                                           " + mrpPraVoucher.ID + @"
                                      FROM dbo.MP_BomRelation where idUser={0} and voucherTypeID={1}";
            // Fills user ID and voucher type ID into the {0} and {1} slots. The voucher ID is
            // already concatenated into the text.
            dao.ExecuteNonQuery(string.Format(sql, option.IdUser, option.VoucherTypeID));


            // Adds history rows for this voucher's operation SKUs that have neither idBom nor
            // idbomchild. Each new ID is offset by the largest history ID already stored for the
            // voucher: a max of 50 and OperationSku.ID 3 give 53. This insert must follow the
            // first one for that offset to cover the copied rows.
            sql = @"INSERT INTO dbo.MP_BomRelation_History (
                                        ID,
                                        code,
                                        name,
                                        sequencenumber,
                                        InvLev,
                                        bomPath,
                                        realLevel,
                                        isEnd,
                                        IdRealParent,
                                        idTop,
                                        idBom,
                                        idChild,
                                        IdInventory,
                                        idSku,
                                        createdtime,
                                        idUser,
                                        voucherTypeID,
                                        voucherID)
						                   		SELECT
						                   		      DISTINCT
                                                      (select isnull(max(ID),0) from MP_BomRelation_History where voucherID=" + mrpPraVoucher.ID + @" )+OperationSku.ID,
						                   		      OperationSku.code AS Code,
						                					  NULL AS name,
						                					  NULL AS sequencenumber,
						                					  OperationSku.InvLev AS InvLev,
						                					  NULL AS bomPath,
						                					  0 AS realLevel,
						                					  OperationSku.IsEnd AS isEnd,
						                					  NULL AS IdRealParent,
						                					  OperationSku.isTop AS idTop,
						                					  OperationSku.idBom AS idBom,
						                					  OperationSku.idbomchild AS idChild,
						                					  OperationSku.IdInventory AS IdInventory,
						                					  OperationSku.idSku AS idSku,
						                					  OperationSku.createdtime AS createdtime,
						                					  OperationSku.idUser AS idUser,
						                					  OperationSku.voucherTypeID AS voucherTypeID,
						                					  detail.idMRPDTO AS voucherID
						                				 FROM dbo.MP_OperationSku OperationSku
						                				 JOIN dbo.MP_MRP_b detail
						                				   ON detail.id = OperationSku.idComputeVoucher
						                				WHERE 1=1
                                                          and OperationSku.idBom IS NULL AND OperationSku.idbomchild IS NULL
                                                          and detail.idMRPDTO = " + mrpPraVoucher.ID + @"";

            dao.ExecuteNonQuery(sql);


            // Copies the MRP voucher's date onto this voucher's result history rows of the given
            // voucher type.
            sql = @"UPDATE History SET History.VoucherDate=MRP.voucherdate
                     FROM MP_Mip_Result_History History 
                     JOIN dbo.MP_MRP MRP
		               ON History.IdVoucher= MRP.id
                    WHERE voucherTypeCode='{0}' and MRP.id={1}";
            dao.ExecuteNonQuery(string.Format(sql, voucherType.Code, mrpPraVoucher.ID));
        }

        /// <summary>
        /// 更新换算汇总、换算数量、MRP汇总、展开数量
        /// </summary>
        private void UpdateQulitity(bool noMerge)
        {
            // Selects this user's result rows of the voucher type for multi-unit inventories,
            // together with the purchase unit's changeType1 and the main unit of the inventory's
            // unit group. Inventories without a matching purchase unit or main unit drop out
            // through the inner joins.
            string sql = @"Select PraResult.id,PraResult.mergetype, PraResult.isIndependence,PraResult.idSourceUnit,PraResult.idSourceUnit2,Inventory.idunitgroup,Inventory.id as idinventory,
                             PraResult.unitExchangeRate,PraResult.idbomchild as idbom ,Unit.changeType1,MainUnit.id as idMainUnit
                             FROM dbo.MP_Mip_Result PraResult 
                             INNER JOIN AA_Inventory Inventory
                             ON PraResult.idinventory = Inventory.id
                             INNER JOIN AA_Unit Unit
                             ON Unit.id = Inventory.idUnitByPurchase
                             INNER JOIN AA_Unit MainUnit
                             ON MainUnit.idunitgroup = Inventory.idunitgroup
                             AND MainUnit.isMainUnit=1
                              WHERE Inventory.isSingleUnit = 0
                             AND PraResult.iduser='" + idUser + @"'
                             AND PraResult.voucherTypeCode='" + voucherTypeCode + "'";
            // Detail rows have mergetype 1; the merged pass handles every other merge type.
            if (noMerge)
            {
                sql += " AND PraResult.mergetype = 1";

            }
            else
            {
                sql += " AND PraResult.mergetype <> 1";
            }
            DBSession session = DBSessionFactory.getDBSession();
            // One row is processed at a time, and each row issues its own rate queries and update
            // on the same session command.
            DataTable dt = session.findDataTable(sql);
            // Template for a single row's update: second unit, second suggestion quantity, second
            // actual demand and rate. The quantity slots take either a SQL expression or null.
            string sql1 = "UPDATE MP_Mip_Result SET idunit2='{0}',suggestionQuantity2={1},actualDemand2={2},unitExchangeRate={3} WHERE id='{4}'";

            decimal exchagerate;
            foreach (DataRow dr in dt.Rows)
            {
                // changeType1 is compared case-insensitively with 24 to choose the fixed-rate
                // path.
                if (string.Compare(dr["changeType1"].ToString(), "24", true) == 0)//固定汇率
                {
                    decimal changeRate;
                    string lidSourceUnit = dr["idSourceUnit"].ToString();
                    string sqlr;
                    // When the source unit is the main unit, the rate must come from another unit.
                    // That unit is idSourceUnit2 when set, otherwise the first other unit priced
                    // for the inventory in idunit order. The chosen unit becomes the second unit.
                    if (dr["idSourceUnit"].ToString() == dr["idMainUnit"].ToString())
                    {
                        if (dr["idSourceUnit2"] != System.DBNull.Value)
                        {
                            string sqlStr = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + dr["idSourceUnit2"].ToString() + "' and idinventory='" + dr["idinventory"].ToString() + "'";
                            session.Command.CommandText = sqlStr;
                            object rate = session.Command.ExecuteScalar();
                            // ExecuteScalar returns null when no row matches, and
                            // Convert.ToDecimal(null) is 0. A missing row, like a DBNull rate,
                            // therefore yields 0.
                            changeRate = rate == System.DBNull.Value ? 0 : Convert.ToDecimal(rate);
                            lidSourceUnit = dr["idSourceUnit2"].ToString();
                        }
                        else
                        {
                            string sqlStr = "select top 1 rateOfExchange,idunit from AA_InventoryUnitPrice where idunit <>'" + dr["idSourceUnit"].ToString() + "' and idinventory='" + dr["idinventory"].ToString() + "' order by AA_InventoryUnitPrice.idunit";
                            DataTable rateTable = session.findDataTable(sqlStr);
                            changeRate = rateTable.Rows[0]["rateOfExchange"] == System.DBNull.Value ? 0 : decimal.Parse(rateTable.Rows[0]["rateOfExchange"].ToString());
                            lidSourceUnit = rateTable.Rows[0]["idunit"].ToString();
                        }
                    }
                    else
                    {
                        // A source unit that is not the main unit becomes the second unit itself
                        // and supplies its own rate.
                        string sqlStr = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + dr["idSourceUnit"].ToString() + "' and idinventory='" + dr["idinventory"].ToString() + "'";
                        session.Command.CommandText = sqlStr;
                        object rate = session.Command.ExecuteScalar();
                        changeRate = rate == System.DBNull.Value ? 0 : Convert.ToDecimal(rate);
                        lidSourceUnit = dr["idSourceUnit"].ToString();
                    }

                    // The rate is divided inside SQL; a rate of 0 sets the second quantities and
                    // the rate to null instead of dividing by zero.
                    sqlr = changeRate == 0 ? string.Format(sql1, lidSourceUnit, "null", "null", "null", dr["id"].ToString()) : string.Format(sql1, lidSourceUnit, "ROUND(suggestionQuantity / " + changeRate + "," + BusinessContext.Current.AccountInfo.QuantityPrecision + ")", "ROUND(actualDemand / " + changeRate + "," + BusinessContext.Current.AccountInfo.QuantityPrecision + ")", changeRate, dr["id"].ToString());
                    // Example: suggestionQuantity 120, actualDemand 60, rate 12 and precision 2
                    // store 10.00 and 5.00, with a rate of 12.
                    session.Command.CommandText = sqlr;
                    session.Command.ExecuteNonQuery();
                }
                else//浮动汇率
                {

                    string sqlr;
                    if (noMerge)
                    {
                        // On the floating-rate path for detail rows, the second unit is the
                        // non-main unit of the inventory's unit group returned first by this
                        // query.
                        string queryExchangUnit = "select id from  AA_Unit where idunitgroup='" + dr["idunitgroup"].ToString() + "' and id<>'" + dr["idMainUnit"].ToString() + "'";
                        session.Command.CommandText = queryExchangUnit;
                        string lidSourceUnit1 = session.Command.ExecuteScalar().ToString();
                        // The row's own unitExchangeRate is used when isIndependence is null, or
                        // when it is 1 on a row whose mergetype is not 3. A null rate becomes 0.
                        if (dr["isIndependence"] == System.DBNull.Value || (Convert.ToInt32(dr["isIndependence"]) == 1 && Convert.ToInt32(dr["mergetype"]) != 3))//物料上维护的换算率，有BOM换算单取BOM的
                        {
                            if (dr["unitExchangeRate"] != System.DBNull.Value)
                            { exchagerate = Convert.ToDecimal(dr["unitExchangeRate"]); }
                            else
                            { exchagerate = 0; }

                        }
                        else//优先取BOM换算率，BOM的为0则取物料的
                        {

                            object rateofexchange = System.DBNull.Value;
                            // The BOM child's rate is looked up only when the row has a non-empty
                            // idbom. The query also requires that BOM child's inventory to match
                            // the row's inventory.
                            if (dr["idbom"] != null && dr["idbom"] != System.DBNull.Value && !String.IsNullOrEmpty(dr["idbom"].ToString()))
                            {
                                string sqlquery = " select  rateofexchange from AA_BOMChild  where id='" + dr["idbom"].ToString() + "' and idinventory='" + dr["idinventory"].ToString() + "'";
                                session.Command.CommandText = sqlquery;
                                rateofexchange = session.Command.ExecuteScalar();
                            }

                            // A missing or zero BOM rate falls back to the inventory's unit price
                            // table. That gives another unit's rate when the source is the main
                            // unit, otherwise the source unit's own rate. A missing or zero result
                            // leaves 0.
                            if (rateofexchange == System.DBNull.Value || Convert.ToDecimal(rateofexchange) == 0)
                            {
                                string sqlquery;
                                if (dr["idSourceUnit"].ToString().Equals(dr["idMainUnit"].ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    sqlquery = "select rateOfExchange from AA_InventoryUnitPrice where idinventory='" + dr["idinventory"].ToString() + "' and  idunit<>'" + dr["idSourceUnit"].ToString() + "'";
                                }
                                else
                                {
                                    sqlquery = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + dr["idSourceUnit"].ToString() + "' and idinventory='" + dr["idinventory"].ToString() + "'";
                                }
                                session.Command.CommandText = sqlquery;
                                object rateofexchangeObj = session.Command.ExecuteScalar();
                                if (rateofexchangeObj != System.DBNull.Value && Convert.ToDecimal(rateofexchangeObj) != 0)
                                {
                                    exchagerate = Convert.ToDecimal(rateofexchangeObj);
                                }
                                else
                                {
                                    exchagerate = 0;
                                }
                            }
                            else
                            { exchagerate = Convert.ToDecimal(rateofexchange); }
                        }

                        // A zero rate stores null quantities and a null rate, but still sets the
                        // chosen second unit.
                        if (exchagerate == 0)
                        {
                            sqlr = string.Format(sql1, lidSourceUnit1, "null", "null", "null", dr["id"].ToString());
                        }
                        else
                        {
                            // The division is done in SQL: suggestionQuantity 90 with rate 6 and
                            // precision 2 gives 15.00.
                            sqlr = string.Format(sql1, lidSourceUnit1, "ROUND(suggestionQuantity / " + exchagerate + "," + BusinessContext.Current.AccountInfo.QuantityPrecision + ")", "ROUND(actualDemand / " + exchagerate + "," + BusinessContext.Current.AccountInfo.QuantityPrecision + ")", exchagerate, dr["id"].ToString());
                        }

                    }
                    else
                    {
                        // Merged rows keep their second quantities; only the rate is recomputed as
                        // suggestionQuantity / suggestionQuantity2 at the proportion-rate
                        // precision. For example, 100 over 8 at precision 2 gives 12.50. A null or
                        // zero second quantity stores null.
                        sqlr = "UPDATE MP_Mip_Result SET unitExchangeRate = Case when isnull(suggestionQuantity2,0) = 0 then null else ROUND(suggestionQuantity / suggestionQuantity2," + BusinessContext.Current.AccountInfo.ProportionRatePrecision + ") end  WHERE id=" + dr["id"].ToString();
                    }
                    session.Command.CommandText = sqlr;
                    session.Command.ExecuteNonQuery();
                }
            }
        }

    }
}
