/*
 * An MRP-specific result-to-suggestion step that overrides two hooks of AbstractResult2Sugesstion.
 * It works on the mrpPraVoucher, option and dao members that the base class provides.
 * SourceRelation runs a source-relation procedure and then a source-trace procedure, both keyed by
 * the voucher id. ToSugesstion runs the suggestion procedure with the planning options, then
 * updates the MP_MRP_Suggestion rows of that voucher. The update keeps partner, department and
 * warehouse ids only when they refer to enabled rows the user is permitted to see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.MP.Interface.MRPGenerateSuggestion;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.VoucherExt.Interface.MRPGenerateSuggestion;
using Ufida.T.EAP.DTOPersister.Persisters;
using Ufida.T.AA.DTO.Masterdata;
using System.Data.SqlClient;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.MP.BP
{
    public class MrpGenerateSuggestion : AbstractResult2Sugesstion
    {
        public MrpGenerateSuggestion(IMrpPraVoucher mrppraVoucher, ITimeAqOption option)
            : base(mrppraVoucher, option)
        {
        }
        /// <summary>
        /// Both procedures run whatever optionMergeCd holds.
        /// </summary>
        protected override void SourceRelation(string optionMergeCd)
        {

            List<SqlParameter> listParam = new List<SqlParameter>();
            // The parameter is built by hand as a string, so the voucher id is sent as text. No
            // size is set, so ADO.NET infers the size from the value.
            SqlParameter param = new SqlParameter();
            param.DbType = DbType.String;
            param.Value = mrpPraVoucher.ID.ToString();
            param.ParameterName = "@voucherId";
            listParam.Add(param);

            dao.ExecuteProcedure("MP_SP_MRP_SourceRelationMergeResult", listParam);

            #region 追溯
            // The trace runs after the relation procedure, using the same voucher id.
            SourceTrace();
            #endregion
        }
        /// <summary>
        /// 追溯
        /// </summary>
        private void SourceTrace()
        {
            List<SqlParameter> listParam = new List<SqlParameter>();
            SqlParameter param = new SqlParameter();
            param.DbType = DbType.String;
            param.Value = mrpPraVoucher.ID.ToString();
            param.ParameterName = "@voucherId";
            listParam.Add(param);

            dao.ExecuteProcedure("MP_SP_MRP_SourceTraceMergeResult", listParam);
        }
        protected override void ToSugesstion()
        {
            List<SqlParameter> listParam = new List<SqlParameter>();

            CommonDAO util = new CommonDAO();
            // The voucher must be an MRPDTO. Otherwise dto is null and reading dto.ID throws.
            var dto = mrpPraVoucher as MRPDTO;
            listParam.Add(util.GetSqlParameter("@exchangeRatePrecision", SqlDbType.Int, ParameterDirection.Input, Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision()));
            listParam.Add(util.GetSqlParameter("@idVoucher", SqlDbType.Int, ParameterDirection.Input, dto.ID));
            // The voucher type code is looked up from option.VoucherTypeID rather than passed in.
            listParam.Add(util.GetSqlParameter("@VoucherTypeCode", SqlDbType.VarChar, ParameterDirection.Input, Ufida.T.SCM.Base.SCMVoucherType.GetVoucherType(option.VoucherTypeID).Code));

            // Gets the priority level's Id and the user's login date.
            listParam.Add(util.GetSqlParameter("@PlanPriorityLevel", SqlDbType.Int, ParameterDirection.Input, option.PlanPriorityLevel.Id));
            listParam.Add(util.GetSqlParameter("@loginDate", SqlDbType.DateTime, ParameterDirection.Input, Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.LoginDate));

            // IsMerge is 0 only for the "none" merge code. Any other code gives 1, and the code
            // itself is also sent as @MergeType.
            if (option.ResultMergeType.Code == MrpResultMergeType.CodeOfNone)
            {
                listParam.Add(util.GetSqlParameter("@IsMerge", SqlDbType.Int, ParameterDirection.Input, 0));
            }
            else
            {
                listParam.Add(util.GetSqlParameter("@IsMerge", SqlDbType.Int, ParameterDirection.Input, 1));
            }
            listParam.Add(util.GetSqlParameter("@MergeType", SqlDbType.VarChar, ParameterDirection.Input, option.ResultMergeType.Code));
            // Each boolean option is sent as 1 or 0.
            listParam.Add(util.GetSqlParameter("@IsOnlyCalculateMRPInventoryForEndlevel", SqlDbType.Int, ParameterDirection.Input, option.IsOnlyCalculateMRPInventoryForEndlevel ? 1 : 0));
            listParam.Add(util.GetSqlParameter("@ISConsiderManufactureLeadTime", SqlDbType.Int, ParameterDirection.Input, option.ISConsiderManufactureLeadTime ? 1 : 0));
            listParam.Add(util.GetSqlParameter("@ISConsiderPurchasingLeadTime", SqlDbType.Int, ParameterDirection.Input, option.ISConsiderPurchasingLeadTime ? 1 : 0));
            dao.ExecuteProcedure("MP_SP_MRP_SuggestionData", listParam);

            // A left join that finds no enabled, permitted row sets that column to null. {3} is
            // the voucher id written unquoted into the SQL.
            var updateSql = @"update dest set idPartner = PartnerDTO.id, iddepartment = DepartmentDTO.id, idwarehouse = WarehouseDTO.id
                                from MP_MRP_Suggestion dest
                                left join AA_Partner PartnerDTO on dest.idPartner = PartnerDTO.id and PartnerDTO.disabled = 0 {0}
                                left join AA_Department DepartmentDTO on dest.iddepartment = DepartmentDTO.id and DepartmentDTO.disabled = 0 {1}
                                left join AA_Warehouse WarehouseDTO on dest.idwarehouse = WarehouseDTO.id and WarehouseDTO.disabled = 0 {2}
                                where idMRPDTO = {3}";
            var partnerAuth = Ufida.T.SCM.Base.SCMAuth.GetPartnerAuth();
            var departmentAuth = Ufida.T.SCM.Base.SCMAuth.GetDepartmentAuth();
            var warehouseAuth = Ufida.T.SCM.Base.SCMAuth.GetWarehouseAuth();
            var updatedSql = string.Format(updateSql, partnerAuth, departmentAuth, warehouseAuth, dto.ID);
            dao.ExecuteNonQuery(updatedSql);
        }
    }
}
