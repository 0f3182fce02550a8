/*
 * Builds MRP plan results for a voucher and post-processes them. GenerateResults fills unmerged
 * results through the MP_SP_PRA_ResultNoMerge procedure. MergeResults either leaves them unmerged
 * or runs one of three merge procedures, then renumbers and saves the merged rows; in both cases
 * it fills the second-unit quantities through UpdateQulitity. SourceTrace records where each
 * result came from and adds manufacture and outsource order traces when the source type is
 * Manufactor. The voucher, option, DAO and source type come from the base class.
 */
namespace Ufida.T.MP.BP
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    using Ufida.T.EAP.Dal;
    using Ufida.T.MP.DTO;

    /// <summary>
    /// 从Bom中 生成结果集
    /// </summary>
    public class ResultFromBomItemGenerator : AbstractResultGenerator
    {
        /// <summary>
        /// All state is stored by the base constructor.
        /// </summary>
        public ResultFromBomItemGenerator(IMrpPraVoucher mrpPraVoucher, SourceTypeEnum sourceVoucherType, ITimeAqOption option)
            : base(mrpPraVoucher, sourceVoucherType, option)
        {
        }

        /// <summary>
        /// Always calls the no-merge procedure; merging is done separately in MergeResults. The
        /// voucher type and user IDs are passed as strings.
        /// </summary>
        protected override void GenerateResults()
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@QuantityPrecision";
            sqlParameter.DbType = DbType.Int32;
            sqlParameter.Value = AlgorithmContext.QuantityPrecision;
            parameters.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@idPraVoucherDTO";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = mrpPraVoucher.ID.ToString();
            parameters.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@voucherTypeID";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = option.VoucherTypeID.ToString();
            parameters.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@idUser";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = option.IdUser.ToString();
            parameters.Add(sqlParameter);

            this.dao.ExecuteProcedure("MP_SP_PRA_ResultNoMerge", parameters);
        }

        #region 重写计算产生单位字段的逻辑
        /// <summary>
        /// 更新计划结果集里的数量2
        /// </summary>
        private void UpdateQulitity()
        {
            // The voucher ID is quoted into the text. changeType1 comes from the purchase unit,
            // and MainUnit is the group's unit flagged isMainUnit = 1. A group with more than one
            // such unit yields one row per main unit.
            var  strSql = "Select PraResult.id,PraResult.mergetype, PraResult.RealLevel,Inventory.idUnitByPurchase,Inventory.idunitgroup,Inventory.id as idinventory,PraResult.unitExchangeRate,PraResult.idbomchild as idbom "+
                ",Unit.changeType1,MainUnit.id as idMainUnit "+
                "FROM dbo.MP_PRA_PraResult PraResult  "+
                "INNER JOIN AA_Inventory Inventory "+
                "ON PraResult.idinventory = Inventory.id "+
                "INNER JOIN AA_Unit Unit "+
                "ON Unit.id = Inventory.idUnitByPurchase "+
                "INNER JOIN AA_Unit MainUnit "+
                         "ON MainUnit.idunitgroup = Inventory.idunitgroup "+
                         "AND MainUnit.isMainUnit=1  "+
                        "WHERE Inventory.isSingleUnit = 0 "+
                        "AND PraResult.idPraVoucherDTO='" + mrpPraVoucher.ID.ToString() + "'";
            var session = DBSessionFactory.getDBSession();
            var dr = session.findDataTable(strSql);
            // Per-row template: {0} is the second unit id, {1} and {2} are SQL expressions for the
            // two quantities (or null), {3} is the rate and {4} is the result id.
            var updateSql = @"UPDATE MP_PRA_PraResult SET idunit2='{0}',suggestionQuantity2={1},actualDemand2={2},unitExchangeRate={3} WHERE id='{4}'";
            decimal unitExchangeRate;
            foreach (DataRow row in dr.Rows)
            {
                // Compares changeType1 with "24" as case-insensitive text. This branch uses the
                // purchase unit itself as the second unit.
                if (string.Compare(row["changeType1"].ToString(), "24", true) == 0)
                {
                    // When the purchase unit is the main unit the rate is 1, so the quantities are
                    // only rounded.
                    if (row["idUnitByPurchase"].ToString()==row["idMainUnit"].ToString())
                    {
                        unitExchangeRate = 1;
                    }
                    else
                    {
                        var sqlstr = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + row["idUnitByPurchase"].ToString() + "' and idinventory='" + row["idinventory"].ToString() + "'";
                        var cmd = session.Command;
                        cmd.CommandText = sqlstr;
                        var rate = cmd.ExecuteScalar();
                        // ExecuteScalar gives null when no price row exists, and
                        // Convert.ToDecimal(null) is 0. So a missing row and a NULL rate both end
                        // as 0.
                        unitExchangeRate = rate == DBNull.Value ? 0 : Convert.ToDecimal(rate);
                    }
                    // The rate is written into the SQL text, so the division and ROUND run in the
                    // database. For example, with a rate of 12 and a precision of 2, a suggestion
                    // of 100 is stored as ROUND(100/12,2) = 8.33. A rate of zero sets them to NULL.
                    var updateSql1 = unitExchangeRate == 0 ? string.Format(updateSql, row["idUnitByPurchase"].ToString(), "null", "null", "null", row["id"].ToString()) : string.Format(updateSql, row["idUnitByPurchase"].ToString(), "ROUND(suggestionQuantity / " + unitExchangeRate.ToString() + "," + AlgorithmContext.QuantityPrecision.ToString() + ")", "ROUND(actualDemand / " + unitExchangeRate.ToString() + "," + AlgorithmContext.QuantityPrecision.ToString() + ")", unitExchangeRate.ToString(), row["id"].ToString());
                    var cmd1 = session.Command;
                    cmd1.CommandText = updateSql1;
                    cmd1.ExecuteNonQuery();
                }
                else
                {
                    // The second unit is whichever unit of the group other than the main unit the
                    // database returns first. If there is none, ExecuteScalar returns null and
                    // ToString throws.
                    var selectFirstUnitSql = "select id from  AA_Unit where idunitgroup='" + row["idunitgroup"].ToString() + "' and id<>'" + row["idMainUnit"].ToString() + "'";
                    IDbCommand cmd = session.Command;
                    cmd.CommandText = selectFirstUnitSql;
                    String idFirstUnit = cmd.ExecuteScalar().ToString();
                    // Top-level rows (RealLevel 0) whose mergetype is not 3 keep the rate already
                    // stored on the result, with NULL treated as 0.
                    if (Convert.ToInt32(row["RealLevel"]) == 0 && Convert.ToInt32(row["mergetype"])!=3)
                    {
                        if (row["unitExchangeRate"] != DBNull.Value)
                        {
                            unitExchangeRate = Convert.ToDecimal(row["unitExchangeRate"]);
                        }
                        else
                        {
                            unitExchangeRate = 0;
                        }
                    }
                    else
                    {
                        object rate = DBNull.Value;
                        // Other rows first try the BOM child's rate, looked up only when idbom is
                        // set. With no BOM row, ExecuteScalar returns null, which
                        // Convert.ToDecimal turns into 0, so these rows also fall back.
                        if(row["idbom"]!=null&&row["idbom"]!=DBNull.Value &&!string.IsNullOrEmpty(row["idbom"].ToString()))
                        {
                            cmd.CommandText = " select  rateofexchange from AA_BOMChild  where id='" + row["idbom"].ToString()+ "' and idinventory='"+ row["idinventory"].ToString() +"'";
                            rate = cmd.ExecuteScalar();
                        }                      
                        if (rate == DBNull.Value||Convert.ToDecimal(rate)==0)
                        {
                            string strsql;
                            // Falls back to the inventory unit prices. When the purchase unit is
                            // the main unit, the rate of some other unit is used; otherwise the
                            // purchase unit's own rate is used. A missing, NULL or zero value ends
                            // as rate 0.
                            if (row["idUnitByPurchase"].ToString().Equals(row["idMainUnit"].ToString(), StringComparison.OrdinalIgnoreCase))
                            { 
                                strsql = "select rateOfExchange from AA_InventoryUnitPrice where idinventory='" + row["idinventory"].ToString() + "' and  idunit<>'" + row["idUnitByPurchase"].ToString() + "'";
                            }
                            else
                            {
                               strsql = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + row["idUnitByPurchase"].ToString() + "' and idinventory='" + row["idinventory"].ToString() + "'";
                            }
                            cmd.CommandText = strsql;
                            var value = cmd.ExecuteScalar();
                            if (value != DBNull.Value&&Convert.ToDecimal(value)!=0)
                            {
                                unitExchangeRate = Convert.ToDecimal(value);
                            }
                            else
                            {
                                unitExchangeRate = 0;
                            }
                          }
                        else
                        {
                            unitExchangeRate = Convert.ToDecimal(rate);
                        }
                    }
                    string updateSql2;
                    // Uses the same rounding as the changeType1 branch, but idunit2 is
                    // idFirstUnit. Example: with a rate of 0.5 and a precision of 2, a suggestion
                    // of 3 is stored as ROUND(3/0.5,2) = 6.
                    if (unitExchangeRate == 0)
                    {
                        updateSql2 = string.Format(updateSql, idFirstUnit, "null","null","null",row["id"].ToString());
                    }
                    else
                    {
                        updateSql2 = string.Format(updateSql, idFirstUnit, "ROUND(suggestionQuantity / " + unitExchangeRate.ToString() + "," + AlgorithmContext.QuantityPrecision.ToString() + ")", "ROUND(actualDemand / " + unitExchangeRate.ToString() + "," + AlgorithmContext.QuantityPrecision.ToString() + ")", unitExchangeRate.ToString(), row["id"].ToString());
                    }
                    var cmdUpdate = session.Command;
                    cmdUpdate.CommandText = updateSql2;
                    cmdUpdate.ExecuteNonQuery();
                }
            }
        }
        #endregion

        /// <summary>
        /// 按照不同的合并要求 将计划结果产生 不合并按照物料归集 按照物料，来源单据，来源单据分录归集
        /// </summary>
        /// <param name="optionMergeCd"></param>
        protected override void MergeResults(string optionMergeCd)
        {
            if (optionMergeCd == MrpResultMergeType.CodeOfNone)
            {
                this.UpdateQulitity();
                return;
            }

            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.Int32;
            sqlParameter.Value = AlgorithmContext.QuantityPrecision;
            sqlParameter.ParameterName = "@QuantityPrecision";
            parameters.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = mrpPraVoucher.ID.ToString();
            sqlParameter.ParameterName = "@idPraVoucherDTO";
            parameters.Add(sqlParameter);

            // Each other known code runs one merge procedure. An unrecognised code runs none, but
            // the rows are still renumbered and updated below.
            if (optionMergeCd == MrpResultMergeType.CodeOfInventory)
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_ResultByInventory", parameters);
            }
            else if (optionMergeCd == MrpResultMergeType.CodeOfSourceVoucher)
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_ResultByInventoryAndSourceVoucher", parameters);
            }
            else if (optionMergeCd == MrpResultMergeType.CodeOfSourceVoucherDetail)
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_ResultByInventoryAndSourceVoucherDetail", parameters);
            }

            // Merged rows are renumbered from 1 in the order GetMergedResult returns them, padded
            // with zeros to ResultCodeLength; with a length of 4, the third row gets 0003. PadLeft
            // never truncates, so a longer number keeps all its digits.
            DataTable dt = this.dao.GetMergedResult(this.mrpPraVoucher);
            int sequenceNumber = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                sequenceNumber++;
                dr["CODE"] = sequenceNumber.ToString().PadLeft(AlgorithmContext.ResultCodeLength, '0');
            }

            // UpdateQulitity runs after the merged rows are saved, so it reads the result table as
            // the merge procedure and renumbering left it.
            this.dao.UpdateMergedResult(dt, this.mrpPraVoucher);
            UpdateQulitity();
        }

        /// <summary>
        /// 更新产生关系的方法提取出去，不仅是领料需要添加关系，生产订单也是需要添加关系的
        /// </summary>
        /// <param name="optionMergeCd"></param>
        protected override void SourceTrace(string optionMergeCd)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = this.mrpPraVoucher.ID.ToString();
            sqlParameter.ParameterName = "@idPraVoucherDTO";
            parameters.Add(sqlParameter);
            if (optionMergeCd == MrpResultMergeType.CodeOfNone)
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_SourceTraceNoMerge", parameters);
            }
            else
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_SourceTraceMergeResult", parameters);
            }

            if (this.sourceVoucherType == SourceTypeEnum.Manufactor)
            {
                this.SourceTraceForManufactor(optionMergeCd);
            }
        }

        /// <summary>
        /// 制造订单结果集关联关系
        /// </summary>
        /// <param name="optionMergeCd"></param>
        private void SourceTraceForManufactor(string optionMergeCd)
        {
            // In this template, {0} is the column expression stored as idPraResultDTO, {1} is the
            // voucher ID and {2} is an extra filter. UNION ALL joins two SELECTs: one reads
            // manufacture order traces and the other outsource order traces. Each is matched to
            // results by source detail ID and restricted to its own source voucher type ID.
            string insertSymbol = @"insert into dbo.MP_PRA_ResultSourceTrace
                    (
	                    code,
	                    [name],
	                    voucherId,
	                    SourceVoucherCode,
	                    SourceVoucherId,
	                    SourceVoucherDetailId,
	                    createdtime,
	                    --sequencenumber,
	                    idPraResultDTO,
	                    idsourcevouchertype
                    )
                    Select
	                        Result.Code,--code
	                        Result.[Name],--name
	                        Result.idPraVoucherDTO,--voucherId
	                        ManufactureOrderTrace.sourceVoucherCode,--traceOrderCode
	                        ManufactureOrderTrace.sourceVoucherId,--traceOrderId
	                        ManufactureOrderTrace.sourceVoucherDetailId,--sourceVoucherDetailId
	                        GETDATE(),--createdtime
	                        --Result.sequencenumber,--sequencenumber
	                        {0},--idPraResultDTO
	                        ManufactureOrderTrace.idsourcevouchertype--idsourcevouchertype
                    from MP_ManufactureOrder_Trace  ManufactureOrderTrace
                    INNER JOIN MP_PRA_PraResult AS Result  
                    On ManufactureOrderTrace.idManufactureOrderDetailDTO = Result.sourceVoucherDetailId
                    and Result.idsourcevouchertype = 69
                    WHERE idPraVoucherDTO='{1}'
                    {2} 
                    
                    Union All

                    Select
	                        Result.Code,--code
	                        Result.[Name],--name
	                        Result.idPraVoucherDTO,--voucherId
	                        ManufactureOrderTrace.sourceVoucherCode,--traceOrderCode
	                        ManufactureOrderTrace.sourceVoucherId,--traceOrderId
	                        ManufactureOrderTrace.sourceVoucherDetailId,--sourceVoucherDetailId
	                        GETDATE(),--createdtime
	                        --Result.sequencenumber,--sequencenumber
	                        {0},--idPraResultDTO
	                        ManufactureOrderTrace.idsourcevouchertype--idsourcevouchertype
                    from OM_OutSourceOrder_Trace  ManufactureOrderTrace
                    INNER JOIN MP_PRA_PraResult AS Result  
                    On ManufactureOrderTrace.idOutSourceOrderDetailDTO = Result.sourceVoucherDetailId
                    and Result.idsourcevouchertype = 50002
                    WHERE idPraVoucherDTO='{1}'
                    {2} ";
            // Unmerged: each trace points at its own result via Result.ID. Merged: traces point at
            // Result.Parentid, and only rows with MergeType 1 or 2 are taken.
            if (optionMergeCd == MrpResultMergeType.CodeOfNone)
            {
                insertSymbol = string.Format(insertSymbol, "Result.ID", this.mrpPraVoucher.ID.ToString(), string.Empty);
            }
            else
            {
                insertSymbol = string.Format(insertSymbol, "Result.Parentid", this.mrpPraVoucher.ID.ToString(), "AND MergeType IN (1,2) ");
            }

            // Runs on a session from DBSessionFactory, not through the DAO that SourceTrace uses.
            DBSessionFactory.getDBSession().executeNonQuery(insertSymbol);
        }
    }
}
