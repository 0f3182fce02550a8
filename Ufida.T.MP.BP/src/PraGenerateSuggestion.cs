/*
 * Concrete suggestion step. ToSugesstion hands the whole conversion to the
 * MP_SP_PRA_GenerateSuggestion stored procedure, passing precisions, the voucher ID, fixed unit,
 * source and voucher type IDs, and a merge flag. SourceRelation builds the material demand
 * relations with one of two procedures, chosen by whether results were merged. Both run through
 * the DAO created in the base constructor.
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

    public class PraGenerateSuggestion : AbstractResult2Sugesstion
    {
        public PraGenerateSuggestion(IMrpPraVoucher mrppraVoucher, ITimeAqOption option)
            : base(mrppraVoucher, option)
        {
        }

        /// <summary>
        /// 生成计划建议
        /// </summary>
        protected override void ToSugesstion()
        {
            // Parameter names must match the procedure's declared parameters. The values come from
            // AlgorithmContext and the MP constant classes.
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@quantityPrecision";
            sqlParameter.DbType = DbType.Int32;
            sqlParameter.Value = AlgorithmContext.QuantityPrecision;
            parameters.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@exchangeRatePrecision";
            sqlParameter.DbType = DbType.Int32;
            sqlParameter.Value = AlgorithmContext.ProportionRatePrecision;
            parameters.Add(sqlParameter);

            sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.String;
            sqlParameter.ParameterName = "@IdPraVoucher";
            sqlParameter.Value = this.mrpPraVoucher.ID.ToString();
            parameters.Add(sqlParameter);
            
			sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@fixed";
            sqlParameter.DbType = DbType.String;
			sqlParameter.Value = MPUnitType.FixableUnitTypeId;
            parameters.Add(sqlParameter);

			sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@suggestionSource";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = MPSuggestionSource.ResultId;
            parameters.Add(sqlParameter);

			sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@saleOrderVoucherType";
            sqlParameter.DbType = DbType.String;
			sqlParameter.Value = MPVoucherType.SaleOrderId;
            parameters.Add(sqlParameter);

			sqlParameter = new SqlParameter();
            sqlParameter.ParameterName = "@intendSaleOrderVoucherType";
            sqlParameter.DbType = DbType.String;
			sqlParameter.Value = MPVoucherType.IntendSaleOrderId;
            parameters.Add(sqlParameter);

			// The procedure only learns merged or not: the none code gives 0, and every other
			// merge code gives 1.
			sqlParameter = new SqlParameter();
			sqlParameter.ParameterName = "@IsMerge";
			sqlParameter.DbType = DbType.Int32;
			if (option.ResultMergeType.Code == MrpResultMergeType.CodeOfNone)
			{
				sqlParameter.Value = 0;
			}
			else
			{
				sqlParameter.Value = 1;
			}
			parameters.Add(sqlParameter);
            // The procedure does all the work; its return value is not read here.
            this.dao.ExecuteProcedure("MP_SP_PRA_GenerateSuggestion", parameters);
        }

        
        #region 物料需求关系表 

        protected override void SourceRelation(string optionMergeCd)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter sqlParameter = new SqlParameter();
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = this.mrpPraVoucher.ID.ToString();
            // Named @idPraVoucherDTO here, unlike @IdPraVoucher in ToSugesstion; each name must
            // match the procedure it is sent to.
            sqlParameter.ParameterName = "@idPraVoucherDTO";
            parameters.Add(sqlParameter);
            //按照保留分录 不是保留分录

            if (optionMergeCd == MrpResultMergeType.CodeOfNone)
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_SourceRelationNoMerge", parameters);

            }
            else
            {
                this.dao.ExecuteProcedure("MP_SP_PRA_SourceRelationMergeResult", parameters);
            }
        }
        #endregion

    }
}
