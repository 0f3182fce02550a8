/*
 * Runs stored procedure MP_SP_PRA_DeductBomAqForManufact for a PRA voucher and reads nothing back.
 * It passes the manufacture-order voucher type, a date cutoff and the voucher ID as three string
 * parameters, and the procedure does the deduction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Ufida.T.MP.BE;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 扣减出库单预计构成数量
    /// </summary>
    internal class ManufactDeductAq : AbstractDeductAq
    {
        public ManufactDeductAq(IMrpPraVoucher mrppraVoucher, ITimeAqOption option)
            : base(mrppraVoucher, option)
        {
        
        }
        public override void GetDeductAq()
        {
            List<SqlParameter> sqlParameterList = new List<SqlParameter>();

            //来源单据类型：生产订单
            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@SourceVoucherTypeId";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = MPVoucherType.ManufactureOrderId;
            sqlParameterList.Add(sqlParameter);

            //预计库存可用量
            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@AqBeforeSomeDate";
            sqlParameter.DbType = DbType.String;
            // With GetAvailableBeforeSomeDate set, AvailableQuantityDate is formatted as a 24-hour
            // date-time string. Otherwise the far-future value 9999-12-31 is sent, so the cutoff
            // lies past any real date.
            if (option.GetAvailableBeforeSomeDate)
            {
                sqlParameter.Value = TPDateTime.ToString(option.AvailableQuantityDate, TPDateTime.ToStringStyle.DateTime24HourSecond);
            }
            else
            {
                sqlParameter.Value = "9999-12-31 00:00:00";
            }
            sqlParameterList.Add(sqlParameter);

            //Pra单ID
            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@idVoucherDTO";
            sqlParameter.DbType = DbType.String;
            // The ID is sent as text, in line with the String DbType of every parameter here.
            sqlParameter.Value = mrpPraVoucher.ID.ToString();
            sqlParameterList.Add(sqlParameter);

            //调用存储过程
            dao.ExecuteProcedure("MP_SP_PRA_DeductBomAqForManufact", sqlParameterList);
        }
    }
}
