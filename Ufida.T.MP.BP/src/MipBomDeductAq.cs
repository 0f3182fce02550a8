/*
 * Runs stored procedure MP_SP_MIP_DeductBomAqForSaleOrder for one user and voucher type, but only
 * when the option enables sale-order quantities; otherwise GetDeductAq does nothing. The object
 * just holds its inputs, and all deduction work happens in the procedure.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using System.Data.SqlClient;
using Ufida.T.MP.BE;
using System.Data;
using Ufida.T.EAP.DataStruct;

namespace Ufida.T.MP.BP
{
    public class MipBomDeductAq
    {
        protected CommonAvailableOptionDTO option;
        protected String idUser;
        protected String voucherTypeCode;

        protected CommonDAO dao = new CommonDAO();

        public MipBomDeductAq(String idUser, String voucherTypeCode, CommonAvailableOptionDTO option)
        {
            this.idUser = idUser;
            this.voucherTypeCode = voucherTypeCode;
            this.option = option;
        }

        /// <summary>
        /// Runs synchronously, and any database error from the procedure propagates unchanged.
        /// </summary>
        public void GetDeductAq()
        {
            //第一种销售单来源:从库存扣减供外加工数量
            if (option.SaleOrderQuantity)
            {
                // Every parameter is a VarChar input except ContainsNullWarehouse, which goes as
                // Bit. The source type, fixed and floating values are literals, and option.ID is
                // passed as a string.
                List<SqlParameter> sqlParameterList = new List<SqlParameter>();
                //SourceVoucherTypeId
                sqlParameterList.Add(dao.GetSqlParameter("@SourceVoucherTypeId", SqlDbType.VarChar, ParameterDirection.Input, "43"));

                // AvailableQuantityDate is used only when the date check is on and a date is
                // present. A checked option without a date falls back to the same far-future
                // 9999-12-31 value as the unchecked case.
                string aqBeforeSomeDate = string.Empty;
                if (option.ISCheckedAvailableQuantityDate)
                {
                    aqBeforeSomeDate = option.AvailableQuantityDate != null ? TPDateTime.ToString((DateTime)option.AvailableQuantityDate, TPDateTime.ToStringStyle.DateTime24HourSecond) : "9999-12-31 00:00:00";
                }
                else
                {
                    aqBeforeSomeDate = "9999-12-31 00:00:00";
                }
                //AqBeforeSomeDate
                sqlParameterList.Add(dao.GetSqlParameter("@AqBeforeSomeDate", SqlDbType.VarChar, ParameterDirection.Input, aqBeforeSomeDate));

                //Fixed
                sqlParameterList.Add(dao.GetSqlParameter("@Fixed", SqlDbType.VarChar, ParameterDirection.Input, "24"));

                //Floating
                sqlParameterList.Add(dao.GetSqlParameter("@Floating", SqlDbType.VarChar, ParameterDirection.Input, "152"));

                //IdUser
                sqlParameterList.Add(dao.GetSqlParameter("@IdUser", SqlDbType.VarChar, ParameterDirection.Input, idUser));

                //VoucherTypeCode
                sqlParameterList.Add(dao.GetSqlParameter("@VoucherTypeCode", SqlDbType.VarChar, ParameterDirection.Input, voucherTypeCode));

                // 包含为空的仓库
                sqlParameterList.Add(dao.GetSqlParameter("@ContainsNullWarehouse", SqlDbType.Bit, ParameterDirection.Input, option.ContainsNullWarehouse));

                // idPraOptionDTO
                sqlParameterList.Add(dao.GetSqlParameter("@idPraOptionDTO", SqlDbType.VarChar, ParameterDirection.Input, option.ID.ToString()));

                //调用存储过程
                dao.ExecuteProcedure("MP_SP_MIP_DeductBomAqForSaleOrder", sqlParameterList);

            }

        }
    }

}
