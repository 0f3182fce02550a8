/*
 * Deducts committed quantities for a BOM run by calling stored procedures, one parameter set per
 * source. Sales orders are handled when the option asks for sales order quantity, and stock
 * requests when it asks for in-transit delivery or stock request receive quantity. Both branches
 * build the same nine parameters and differ only in the source voucher type value and the
 * procedure called. For an MRP voucher type, the sales order branch first runs SQL produced by
 * ForSaleOrderQuantityStruct and switches to an MRP-specific procedure, while the stock request
 * procedure runs only for other voucher types.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using System.Data.SqlClient;
using Ufida.T.EAP.DataStruct;
using Ufida.T.BAP.Base;
using System.Data;

namespace Ufida.T.MP.BP
{
    public class BomDeductAq : AbstractDeductAq
    {
        public BomDeductAq(IMrpPraVoucher mrppraVoucher, ITimeAqOption option)
            : base(mrppraVoucher, option)
        {

        }
        /// <summary>
        /// Runs the sales order branch and then the stock request branch; either, both or neither
        /// may run, depending on the option flags. Each branch builds a fresh parameter list, so
        /// the two calls share no SqlParameter instance.
        /// </summary>
        public override void GetDeductAq()
        {
            List<SqlParameter> paramsList;
            SqlParameter param;
            // The option is cast to the platform DTO base to read its ID; if the option is not
            // such a DTO, this cast throws before either branch runs.
            string optionId = Convert.ToString(((Ufida.T.EAP.Domains.DTO)option).ID);
            //A订单
            if (option.SaleOrderQuantity)
            {
                paramsList = new List<SqlParameter>();
                param = new SqlParameter();

                param.ParameterName = "@SourceVoucherTypeId";
                param.DbType = System.Data.DbType.String;
                param.Value = MPVoucherType.SaleOrderId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@AqBeforeSomeDate";
                param.DbType = System.Data.DbType.String;
                // When the option limits available quantity to a date, that date is sent in the
                // simple string style; otherwise a fixed far-future date string is sent, so the
                // parameter always carries a date.
                if (option.GetAvailableBeforeSomeDate)
                    param.Value = TPDateTime.ToString(option.AvailableQuantityDate, TPDateTime.ToStringStyle.Simple);
                else
                    param.Value = "9999-12-31 00:00:00";
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@Fixed";
                param.DbType = System.Data.DbType.String;
                param.Value = MPUnitType.FixableUnitTypeId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@Floating";
                param.DbType = System.Data.DbType.String;
                param.Value = MPUnitType.FloatUnitTypeId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@idVoucherDTO";
                param.DbType = System.Data.DbType.String;
                param.Value = mrpPraVoucher.ID.ToString();
                paramsList.Add(param);

                param = new SqlParameter();
                // This is the only parameter typed Boolean; every other one is sent as a string,
                // including ids converted with ToString.
                param.ParameterName = "@ContainsNullWarehouse";
                param.DbType = System.Data.DbType.Boolean;
                param.Value = option.ContainsNullWarehouse;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@idPraOptionDTO";
                param.DbType = System.Data.DbType.String;
                param.Value = optionId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@voucherTypeID";
                param.DbType = System.Data.DbType.String;
                param.Value = option.VoucherTypeID.ToString();
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@idUser";
                param.DbType = System.Data.DbType.String;
                param.Value = option.IdUser.ToString();
                paramsList.Add(param);

                // This is the default procedure, used for non-MRP voucher types; the check below
                // replaces it for MRP.
                string sql = "MP_SP_PRA_DeductBomAqForSaleOrder";
                // Voucher type ids are converted to strings on both sides, so the match does not
                // depend on the runtime type of VoucherTypeID.
                if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
                {
                    // For MRP, the SQL from ForSaleOrderQuantityStruct runs through the same DAO
                    // before the procedure call, not after it.
                    string sql1 = new ForSaleOrderQuantityStruct(option).GenerateDeductAqSql();
                    dao.ExecuteNonQuery(sql1);
                    sql = "MP_SP_MRP_DeductBomAqForSaleOrder";
                }
                dao.ExecuteProcedure(sql, paramsList);
            }
            // Either of the two flags turns on the stock request deduction. Its parameters mirror
            // the sales order branch except for the source voucher type.
            if (option.DeliveryOnWayQuantity || option.StockRequestForReceiveQuantity)
            {
                paramsList = new List<SqlParameter>();
                param = new SqlParameter();

                param.ParameterName = "@SourceVoucherTypeId";
                param.DbType = System.Data.DbType.String;
                param.Value = MPVoucherType.StockRequestId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@AqBeforeSomeDate";
                param.DbType = System.Data.DbType.String;
                if (option.GetAvailableBeforeSomeDate)
                    param.Value = TPDateTime.ToString(option.AvailableQuantityDate, TPDateTime.ToStringStyle.Simple);
                else
                    param.Value = "9999-12-31 00:00:00";
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@Fixed";
                param.DbType = System.Data.DbType.String;
                param.Value = MPUnitType.FixableUnitTypeId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@Floating";
                param.DbType = System.Data.DbType.String;
                param.Value = MPUnitType.FloatUnitTypeId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@idVoucherDTO";
                param.DbType = System.Data.DbType.String;
                param.Value = mrpPraVoucher.ID.ToString();
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@ContainsNullWarehouse";
                param.DbType = System.Data.DbType.Boolean;
                param.Value = option.ContainsNullWarehouse;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@idPraOptionDTO";
                param.DbType = System.Data.DbType.String;
                param.Value = optionId;
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@voucherTypeID";
                param.DbType = System.Data.DbType.String;
                param.Value = option.VoucherTypeID.ToString();
                paramsList.Add(param);

                param = new SqlParameter();
                param.ParameterName = "@idUser";
                param.DbType = System.Data.DbType.String;
                param.Value = option.IdUser.ToString();
                paramsList.Add(param);
                // The list is always built, but for an MRP voucher type no procedure is called, so
                // this branch deducts stock request quantities only for other voucher types.
                if (!Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
                {
                    dao.ExecuteProcedure("MP_SP_PRA_DeductBomAqForStockRequest", paramsList);
                }
            }
        }
    }
}
