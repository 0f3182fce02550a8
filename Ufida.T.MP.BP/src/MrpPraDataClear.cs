/*
 * Runs a clearing step for a voucher, chosen by source type. For the BOM tree source, it calls
 * MP_SP_PRA_ClearFromBomTree with the voucher id; for the produce source and any other type, Clear
 * does nothing.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using System.Data.SqlClient;

namespace Ufida.T.MP.BP
{
    public class MrpPraDataClear
    {
        IMrpPraVoucher mrpPraVoucher;
        SourceTypeEnum sourceVoucherType;
        /// <summary>
        /// The DAO is built with a null option, since this class holds no option.
        /// </summary>
        MrpPraDistibuteDAO dao = new MrpPraDistibuteDAO(null);
        public MrpPraDataClear(IMrpPraVoucher mrpPraVoucher, SourceTypeEnum sourceVoucherType)
        {
            this.mrpPraVoucher = mrpPraVoucher;
            this.sourceVoucherType = sourceVoucherType;
        }

        public void Clear()
        {
            switch (sourceVoucherType)
            {
                case SourceTypeEnum.FromBomTree:
                    ClearFromBomTree(mrpPraVoucher);
                    break;
                case SourceTypeEnum.FromProduce:
                    break;
                default:
                    break;
            }
        }

        private void ClearFromBomTree(IMrpPraVoucher mrpPraVoucher)
        {
            // The voucher id goes to the procedure as a string in its single @IdVoucher parameter.
            List<SqlParameter> paramsList = new List<SqlParameter>();
            SqlParameter param = new SqlParameter();

            param.ParameterName = "@IdVoucher";
            param.DbType = System.Data.DbType.String;
            param.Value = mrpPraVoucher.ID.ToString();
            paramsList.Add(param);
            dao.ExecuteProcedure("MP_SP_PRA_ClearFromBomTree", paramsList);
        }
    }
}
