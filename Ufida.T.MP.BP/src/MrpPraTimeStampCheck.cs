/*
 * Runs a pre-calculation timestamp check for an operation voucher and picks the check by source
 * type. Only TargetHarvest runs a real check: it calls a stored procedure with the voucher ID and
 * fails when the procedure returns a positive number. Every other source type passes.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.BP.AvailableOption;
using System.Data.SqlClient;
using System.Data;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct;
using Ufida.T.SCM.Base;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 运算前时间戳比较
    /// </summary>
    public class MrpPraTimeStampCheck
    {
        private IMrpPraVoucher mrpPraVoucher;  //运算类型类
        private SourceTypeEnum sourceVoucherType;
        private MrpPraDistibuteDAO dao = new MrpPraDistibuteDAO(null);

        public MrpPraTimeStampCheck(IMrpPraVoucher mrpPraVoucher, SourceTypeEnum sourceVoucherType)
        {
            this.mrpPraVoucher = mrpPraVoucher;
            this.sourceVoucherType = sourceVoucherType;
        }

        /// <summary>
        /// Returns false only for TargetHarvest when the BOM-tree check fails. MultiIntoProduction,
        /// Subcontracting and any unlisted value all return true.
        /// </summary>
        public bool IsCheck()
        {
            //目前投产需求类型是目标收获和BOM展开
            switch (sourceVoucherType)
            {
                case SourceTypeEnum.TargetHarvest:
                    return CheckTimeStampFromBomTree(this.mrpPraVoucher);
                case SourceTypeEnum.MultiIntoProduction:
                    return true;
                case SourceTypeEnum.Subcontracting:
                    return true;
            }
            return true;
        }

        /// <summary>
        /// 按BOM展开需求的时间戳验证，物料需求中不缺失同区间的需求，则返回真，否则为假
        /// </summary>
        /// <param name="mrpPraVoucher"></param>
        /// <returns></returns>
        private bool CheckTimeStampFromBomTree(IMrpPraVoucher mrpPraVoucher)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlParameter idsqlPara = new SqlParameter();
            idsqlPara.ParameterName = "@IdVoucher";
            idsqlPara.DbType = DbType.String;
            // The voucher ID is sent as a string in @IdVoucher to
            // MP_SP_PRA_IntercurrentFromBomTree.
            idsqlPara.Value = mrpPraVoucher.ID.ToString();
            paramList.Add(idsqlPara);

            object valueString = dao.ExecuteScalar("MP_SP_PRA_IntercurrentFromBomTree", paramList);

            // A null scalar counts as passing. A result of 0 also passes, and any positive value,
            // for example 3, returns false.
            if (valueString != null)
            {
                if ((int)valueString > 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return true;
            }
        }

    }

}
