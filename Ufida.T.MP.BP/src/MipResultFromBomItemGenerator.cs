/*
 * Produces the material-requirement result rows for one user and voucher type through stored
 * procedures and completes their second-unit quantities row by row in C#. When a merge option is
 * chosen, it merges and renumbers the rows, then copies the results to history. Generate fixes the
 * order: first the unmerged result and trace procedures, then the second-unit update for rows with
 * mergetype 1, then merging and the rate update for the other rows, and finally the history save.
 * The fields set once by the constructor are read by every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.MP.Interface.MRPGenerateSuggestion;
using Ufida.T.EAP.VoucherExt.Interface.MRPGenerateSuggestion;
using Ufida.T.EAP.DTOPersister.Persisters;
using Ufida.T.AA.DTO.Masterdata;
using System.Data.SqlClient;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.OM.BE;
using Ufida.T.AA.BE.Masterdata;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    public class MipResultFromBomItemGenerator
    {
        protected string idUser;
        protected string voucherTypeCode;
        protected CommonAvailableOptionDTO option;
        protected CommonDAO dao = new CommonDAO();
        public MipResultFromBomItemGenerator(string idUser, string voucherTypeCode, CommonAvailableOptionDTO option)
        {
            this.idUser = idUser;
            this.voucherTypeCode = voucherTypeCode;
            this.option = option;
        }


        public void Generate()
        {
            // The merge code is read once here and passed to MergeResults, which uses it to decide
            // whether to merge at all.
            var mergeType = option.ResultMergeType.Code;

            // Merging works on the rows created by GenerateResults, and the history save comes
            // last, after all updates.
            GenerateResults();
            MergeResults(mergeType);
            SaveResultToHistory();
        }

        /// <summary>
        /// A new list is built on each call, so callers can add parameters without affecting each
        /// other.
        /// </summary>
        private List<SqlParameter> GetParameters()
        {
            return new List<SqlParameter>{
                dao.GetSqlParameter("@QuantityPrecision", SqlDbType.Int, ParameterDirection.Input, Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision()),
                dao.GetSqlParameter("@idUser", SqlDbType.Int, ParameterDirection.Input, idUser),
                dao.GetSqlParameter("@VoucherTypeCode", SqlDbType.VarChar, ParameterDirection.Input, voucherTypeCode)
                };
        }

        protected void GenerateResults()
        {
            var listParam = GetParameters();

            dao.ExecuteProcedure("MP_SP_MIP_ResultNoMerge", listParam);
            // Fills the second-unit columns only for rows with mergetype 1, the rows this
            // procedure step is followed by.
            UpdateQulitity(true);

            #region 追溯
            // The trace procedure gets the base parameters plus a precision and a fixed literal.
            GenerateTrace();
            #endregion
        }
        /// <summary>
        /// 追溯
        /// </summary>
        protected void GenerateTrace()
        {
            var listParam = GetParameters();
            listParam.Add(dao.GetSqlParameter("@exchangeRatePrecision", SqlDbType.Int, ParameterDirection.Input, Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision()));
            listParam.Add(dao.GetSqlParameter("@fixed", SqlDbType.VarChar, ParameterDirection.Input, "24"));

            dao.ExecuteProcedure("MP_SP_MIP_ResultTrace", listParam);
        }

        protected void SaveResultToHistory()
        {
            var listParam = new List<SqlParameter>();
            listParam.Add(dao.GetSqlParameter("@idUser", SqlDbType.Int, ParameterDirection.Input, idUser));
            // The history procedure always receives "MP04" as the voucher type, not the
            // voucherTypeCode field.
            listParam.Add(dao.GetSqlParameter("@VoucherTypeCode", SqlDbType.VarChar, ParameterDirection.Input, "MP04"));
            dao.ExecuteProcedure("MP_SP_MIP_SaveResultToHistory", listParam);
        }

        /// <summary>
        /// Selects this user's result rows whose inventory is multi-unit. For each row it finds a
        /// second unit and an exchange rate, then writes idunit2, suggestionQuantity2,
        /// actualDemand2 and unitExchangeRate. Because of the inner joins, a row is skipped when
        /// its inventory has no purchase unit or no main unit in its unit group. A rate of 0 writes
        /// nulls instead of quantities.
        /// </summary>
        private void UpdateQulitity(bool noMerge)
        {
            var sql = @"Select PraResult.id,PraResult.mergetype, PraResult.isIndependence,PraResult.idSourceUnit,PraResult.idSourceUnit2,Inventory.idunitgroup,Inventory.id as idinventory,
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
                             AND PraResult.iduser='" + (idUser ?? string.Empty).Replace("'", "''") + @"'
                             AND PraResult.voucherTypeCode='" + (voucherTypeCode ?? string.Empty).Replace("'", "''") + "'";

            // True selects only rows with mergetype = 1. False selects every other row, including
            // the merged ones.
            if (noMerge)
            {
                sql += " AND PraResult.mergetype = 1";
            }
            else
            {
                sql += " AND PraResult.mergetype <> 1";
            }

            var dbSession = DBSessionFactory.getDBSession();
            var dt = dbSession.findDataTable(sql);

            // The quantities are inserted as SQL expressions, so the division is done in the
            // database on the stored values.
            var sqlTemplate = "UPDATE MP_Mip_Result SET idunit2='{0}',suggestionQuantity2={1},actualDemand2={2},unitExchangeRate={3} WHERE id='{4}'";

            foreach (DataRow row in dt.Rows)
            {
                decimal rateRatio;
                // Rows whose purchase unit has this change type take their rate from
                // AA_InventoryUnitPrice. All other rows go to the BOM-based branch.
                if (string.Compare(row["changeType1"].ToString(), "24", true) == 0)//变换类型
                {
                    var unitId = row["idSourceUnit"].ToString();
                    // When the source unit is the main unit, the second unit has to be a different
                    // unit. That is idSourceUnit2 when it is set, otherwise the first other priced
                    // unit ordered by idunit.
                    if (row["idSourceUnit"].ToString() == row["idMainUnit"].ToString())
                    {
                        if (row["idSourceUnit2"] != DBNull.Value)
                        {
                            var sql1 = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + row["idSourceUnit2"].ToString() + "' and idinventory='" + row["idinventory"].ToString() + "'";
                            dbSession.Command.CommandText = sql1;
                            var rate1 = dbSession.Command.ExecuteScalar();
                            // A DBNull result becomes 0. When no row is found, ExecuteScalar
                            // returns null and Convert.ToDecimal(null) also gives 0, so either way
                            // the row gets null quantities.
                            rateRatio = rate1 == DBNull.Value ? 0m : Convert.ToDecimal(rate1);
                            unitId = row["idSourceUnit2"].ToString();
                        }
                        else
                        {
                            var sql2 = "select top 1 rateOfExchange,idunit from AA_InventoryUnitPrice where idunit <>'" + row["idSourceUnit"].ToString() + "' and idinventory='" + row["idinventory"].ToString() + "' order by AA_InventoryUnitPrice.idunit";
                            var dataTable = dbSession.findDataTable(sql2);

                            // This expects the inventory to have at least one priced unit other
                            // than the source unit, because Rows[0] is read directly.
                            rateRatio = dataTable.Rows[0]["rateOfExchange"] == DBNull.Value ? 0m : decimal.Parse(dataTable.Rows[0]["rateOfExchange"].ToString());
                            unitId = dataTable.Rows[0]["idunit"].ToString();
                        }
                    }
                    else
                    {
                        // The source unit is not the main unit, so it becomes the second unit and
                        // its own price rate is used.
                        var sql3 = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + row["idSourceUnit"].ToString() + "' and idinventory='" + row["idinventory"].ToString() + "'";
                        dbSession.Command.CommandText = sql3;
                        var rate3 = dbSession.Command.ExecuteScalar();
                        rateRatio = rate3 == DBNull.Value ? 0m : Convert.ToDecimal(rate3);
                        unitId = row["idSourceUnit"].ToString();
                    }

                    // Example: suggestionQuantity 120, rate 12 and quantity precision 2 give
                    // ROUND(120 / 12, 2) = 10.00 in suggestionQuantity2, and 12 is written as
                    // unitExchangeRate.
                    var sqlTemplate2 = rateRatio == 0m
                        ? string.Format(sqlTemplate, unitId, "null", "null", "null", row["id"].ToString())
                        : string.Format(sqlTemplate, unitId,
                        "ROUND(suggestionQuantity / " + rateRatio.ToString() + "," + BusinessContext.Current.AccountInfo.QuantityPrecision.ToString() + ")",
                        "ROUND(actualDemand / " + rateRatio.ToString() + "," + BusinessContext.Current.AccountInfo.QuantityPrecision.ToString() + ")",
                        rateRatio.ToString(),
                        row["id"].ToString());

                    dbSession.Command.CommandText = sqlTemplate2;
                    dbSession.Command.ExecuteNonQuery();
                }
                else
                {
                    string sqlTemplate2;
                    if (noMerge)
                    {
                        // Takes the first unit in the group that is not the main unit. The group
                        // must contain such a unit, because the scalar result is turned into a
                        // string directly.
                        var queryMainUnitSql = "select id from  AA_Unit where idunitgroup='" + row["idunitgroup"].ToString()
                            + "' and id<>'" + row["idMainUnit"].ToString() + "'";
                        dbSession.Command.CommandText = queryMainUnitSql;
                        var mainUnitId = dbSession.Command.ExecuteScalar().ToString();

                        // The row's own unitExchangeRate is used when isIndependence is null, or
                        // when it is 1 and mergetype is not 3. In all other cases the rate comes
                        // from the BOM child, falling back to the unit price.
                        if (row["isIndependence"] == DBNull.Value || (Convert.ToInt32(row["isIndependence"]) == 1 && Convert.ToInt32(row["mergetype"]) != 3))
                        {
                            if (row["unitExchangeRate"] != DBNull.Value)
                            {
                                rateRatio = Convert.ToDecimal(row["unitExchangeRate"]);
                            }
                            else
                            {
                                rateRatio = 0m;
                            }
                        }
                        else
                        {
                            object queryExchangeRate = DBNull.Value;
                            // Without a BOM child id, queryExchangeRate stays DBNull and the
                            // unit-price fallback below is used.
                            if (row["idbom"] != null && row["idbom"] != DBNull.Value && !string.IsNullOrEmpty(row["idbom"].ToString()))
                            {
                                string queryExchangeRateSql = " select  rateofexchange from AA_BOMChild " +
                                                                      " where id='" + row["idbom"].ToString() + "' and " +
                                                                      "idinventory='" + row["idinventory"].ToString() + "'";
                                dbSession.Command.CommandText = queryExchangeRateSql;
                                queryExchangeRate = dbSession.Command.ExecuteScalar();
                            }

                            // A missing BOM child row makes ExecuteScalar return null, and
                            // Convert.ToDecimal(null) is 0, so that case also falls back to
                            // AA_InventoryUnitPrice.
                            if (queryExchangeRate == DBNull.Value || Convert.ToDecimal(queryExchangeRate) == 0m)
                            {
                                string queryExchangeRateSql;
                                // If the source unit is the main unit, the rate of another priced
                                // unit is read. ExecuteScalar returns the first row, and this
                                // query has no ordering. Otherwise the source unit's own rate is
                                // read.
                                if (row["idSourceUnit"].ToString().Equals(row["idMainUnit"].ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    queryExchangeRateSql = "select rateOfExchange from AA_InventoryUnitPrice where idinventory='" + row["idinventory"].ToString() +
                                                           "' and  idunit<>'" + row["idSourceUnit"].ToString() + "'";
                                }
                                else
                                {
                                    queryExchangeRateSql = "select rateOfExchange from AA_InventoryUnitPrice where idunit='" + row["idSourceUnit"].ToString() +
                                                           "' and idinventory='" + row["idinventory"].ToString() + "'";
                                }

                                dbSession.Command.CommandText = queryExchangeRateSql;
                                var temp = dbSession.Command.ExecuteScalar();
                                if (temp != DBNull.Value && Convert.ToDecimal(temp) != 0m)
                                {
                                    rateRatio = Convert.ToDecimal(temp);
                                }
                                else
                                {
                                    rateRatio = 0m;
                                }
                            }
                            else
                            {
                                rateRatio = Convert.ToDecimal(queryExchangeRate);
                            }
                        }

                        // mainUnitId holds the non-main unit found above, so it becomes idunit2
                        // whichever rate source was used.
                        if (rateRatio == 0m)
                        {
                            sqlTemplate2 = string.Format(sqlTemplate, mainUnitId, "null", "null", "null", row["id"].ToString());
                        }
                        else
                        {
                            sqlTemplate2 = string.Format(sqlTemplate, mainUnitId,
                                "ROUND(suggestionQuantity / " + rateRatio.ToString() + "," + BusinessContext.Current.AccountInfo.QuantityPrecision.ToString() + ")",
                                "ROUND(actualDemand / " + rateRatio.ToString() + "," + BusinessContext.Current.AccountInfo.QuantityPrecision.ToString() + ")",
                                rateRatio.ToString(),
                                row["id"].ToString());
                        }
                    }
                    else //合并运算时 UpdateQulitity(false)
                    {
                        // For merged rows the rate is derived back from the stored quantities. For
                        // example, 100 / 8 with a precision of 4 gives 12.5000. The rate becomes
                        // null when suggestionQuantity2 is null or 0.
                        sqlTemplate2 = "UPDATE MP_Mip_Result SET unitExchangeRate = Case when isnull(suggestionQuantity2,0) = 0 then null else ROUND(suggestionQuantity / suggestionQuantity2,"
                        + BusinessContext.Current.AccountInfo.ProportionRatePrecision.ToString() + ") end "
                        + " WHERE id=" + row["id"].ToString();
                    }

                    dbSession.Command.CommandText = sqlTemplate2;
                    dbSession.Command.ExecuteNonQuery();
                }
            }
        }

        protected void MergeResults(string optionMergeCd)
        {
            // With no merging there is no merge procedure, no renumbering and no rate update.
            if (optionMergeCd == MrpResultMergeType.CodeOfNone) return;

            var listParam = GetParameters();

            // Only the inventory and source-voucher codes run a merge procedure. Any other code
            // still goes on to renumbering and the rate update.
            if (optionMergeCd == MrpResultMergeType.CodeOfInventory)
            {
                dao.ExecuteProcedure("MP_SP_MIP_ResultByInventory", listParam);
            }
            else if (optionMergeCd == MrpResultMergeType.CodeOfSourceVoucher)
            {
                dao.ExecuteProcedure("MP_SP_MIP_ResultByInventoryAndSourceVoucher", listParam);
            }

            var dt = dao.GetMergedResult(idUser, voucherTypeCode);
            int codeInc = 0;
            // The code width comes from the cache keyed by voucherTypeCode plus idUser. If the
            // value is missing or not numeric, the width is 0 and the numbers are left unpadded.
            object cacheValue = Ufida.T.SCM.Base.SCMSystem.GetCacheValue(voucherTypeCode + idUser, "ResultCodeLength");
            int maxCodeLength = 0;
            if (cacheValue != null)
            {
                int.TryParse(cacheValue.ToString(), out maxCodeLength);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                codeInc++;

                // Codes run from 1 in table order. With a width of 4, row 12 gets "0012". A number
                // longer than the width is kept whole.
                dt.Rows[i]["CODE"] = codeInc.ToString().PadLeft(maxCodeLength, '0');
            }

            // The renumbered codes are written back before the rates of the non-unmerged rows are
            // recomputed.
            dao.UpdateMergedResult(dt, idUser, voucherTypeCode);

            UpdateQulitity(false);
        }



    }
}
