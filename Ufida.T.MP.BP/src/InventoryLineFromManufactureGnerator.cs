/*
 * Runs stored procedure MP_SP_PRA_OSKUFromManufacture for a PRA voucher, which is the whole
 * inventory-line step for this generator; nothing is read back. GenerateInventoryLines gets
 * mrpPraVoucher and dao from the base class and only assembles the five string parameters the
 * procedure takes.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.BAP.Base;
using Ufida.T.Process.Base;
using Ufida.T.Process.Base.domain.MRP.Algorithm;
using System.Data.SqlClient;
using System.Data;

namespace Ufida.T.MP.BP
{
    internal class InventoryLineFromManufactureGnerator : AbstractInventoryLineGenerator
    {
        public InventoryLineFromManufactureGnerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option) : base(mrpPraVoucher, option)
        { 
        
        }

        public override void GenerateInventoryLines()
        {
            // Parameter names must match those the procedure declares. Every parameter is sent as
            // DbType.String, so the voucher ID goes in its ToString form.
            List<SqlParameter> sqlParameterList = new List<SqlParameter>();

            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@IdPraVoucherDTO";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = mrpPraVoucher.ID.ToString();
            sqlParameterList.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@Fixed";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = MPUnitType.FixableUnitTypeId;
            sqlParameterList.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@Floating";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = MPUnitType.FloatUnitTypeId;
            sqlParameterList.Add(sqlParameter);

            //查询预计库存的物料时分配专用的资源
            sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.String;
            sqlParameter.ParameterName = "@idUser";
            // The user comes from MPComm.getPRAUser, not from the voucher.
            sqlParameter.Value = MPComm.getPRAUser();
            sqlParameterList.Add(sqlParameter);

            //入库VoucherType
            sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.String;
            sqlParameter.ParameterName = "@voucherTypeCode";
            sqlParameter.Value = "MP2810";
            sqlParameterList.Add(sqlParameter);

            // Runs synchronously. Nothing is caught here, so a database error from the procedure
            // reaches the caller.
            dao.ExecuteProcedure("MP_SP_PRA_OSKUFromManufacture", sqlParameterList);
        }


    }
}
