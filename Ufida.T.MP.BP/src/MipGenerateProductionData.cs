/*
 * Builds production data from the material-requirement results for one user and voucher type, and
 * then fills in default partner, department and warehouse values. Generate first runs a stored
 * procedure, passing precision, merge and permission flags. It then runs an update on this user's
 * rows in MP_MultiIntoProductionDest_b_Temp. The three fields set by the constructor feed both
 * steps, and every database call goes through the instance's own CommonDAO.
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
using Ufida.T.MP.BE;

namespace Ufida.T.MP.BP
{
    public class MipGenerateProductionData
    {

        /// <summary>
        /// Sent to the procedure as an Int parameter, so it must hold digits. It is also embedded
        /// as a quoted literal in the follow-up update.
        /// </summary>
        protected string idUser;
        protected string voucherTypeCode;
        protected CommonAvailableOptionDTO option;
        protected CommonDAO dao = new CommonDAO();

        public MipGenerateProductionData(string idUser, string voucherTypeCode, CommonAvailableOptionDTO option)
        {
            this.idUser = idUser;
            this.voucherTypeCode = voucherTypeCode;
            this.option = option;
        }
        /// <summary>
        /// 启用产量合并后的数量计算以及默认值填充
        /// </summary>
        public void Generate()
        {
            // The same quantity-precision value is passed for both precision parameters.
            var listParam = new List<SqlParameter>{
                dao.GetSqlParameter("@quantityPrecision", SqlDbType.Int, ParameterDirection.Input, Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision()),
                dao.GetSqlParameter("@exchangeRatePrecision", SqlDbType.Int, ParameterDirection.Input, Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision()),
                dao.GetSqlParameter("@idUser", SqlDbType.Int, ParameterDirection.Input, idUser),
                dao.GetSqlParameter("@VoucherTypeCode", SqlDbType.VarChar, ParameterDirection.Input, voucherTypeCode),
                dao.GetSqlParameter("@fixed", SqlDbType.VarChar, ParameterDirection.Input, "24")
            };
            // IsMerge is 0 only for the "none" merge code. Every other code, including one not
            // known here, gives 1, and the raw code is also passed separately as @MergeType.
            if (option.ResultMergeType.Code == MrpResultMergeType.CodeOfNone)
            {
                listParam.Add(dao.GetSqlParameter("@IsMerge", SqlDbType.Int, ParameterDirection.Input, 0));
            }
            else
            {
                listParam.Add(dao.GetSqlParameter("@IsMerge", SqlDbType.Int, ParameterDirection.Input, 1));
            }
            // Each default flag is 1 only when the target voucher type (MP05 or OM05) is enabled
            // and the user may add it, as decided by IsEnableAndHaveAuth.
            listParam.Add(dao.GetSqlParameter("@isDefaultManufacture", SqlDbType.Int, ParameterDirection.Input, MPComm.IsEnableAndHaveAuth("MP05", "Manufacture", "Add") ? 1 : 0));
            listParam.Add(dao.GetSqlParameter("@isDefaultOutSource", SqlDbType.Int, ParameterDirection.Input, MPComm.IsEnableAndHaveAuth("OM05", "OutSource", "Add") ? 1 : 0));
            listParam.Add(dao.GetSqlParameter("@loginDate", SqlDbType.DateTime, ParameterDirection.Input, Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.LoginDate));
            listParam.Add(dao.GetSqlParameter("@MergeType", SqlDbType.VarChar, ParameterDirection.Input, option.ResultMergeType.Code));
            // The update below runs after this call and acts on whatever rows exist for this user
            // in the temp table at that point.
            dao.ExecuteProcedure("MP_SP_MIP_GenerateProductionData", listParam);

            // Each column is overwritten with the id from its left join. That id is null when the
            // referenced row is missing, disabled, or filtered out by the permission fragment
            // appended at {0} to {2}. For example, a disabled warehouse id becomes null while
            // valid partner and department ids stay as they are.
            var updateSql = @"update dest set idPartner = PartnerDTO.id, iddepartment = DepartmentDTO.id, idwarehouse = WarehouseDTO.id
                                from MP_MultiIntoProductionDest_b_Temp dest
                                left join AA_Partner PartnerDTO on dest.idPartner = PartnerDTO.id and PartnerDTO.disabled = 0 {0}
                                left join AA_Department DepartmentDTO on dest.iddepartment = DepartmentDTO.id and DepartmentDTO.disabled = 0 {1}
                                left join AA_Warehouse WarehouseDTO on dest.idwarehouse = WarehouseDTO.id and WarehouseDTO.disabled = 0 {2}
                                where iduser = '{3}'";
            var partnerAuth = Ufida.T.SCM.Base.SCMAuth.GetPartnerAuth();
            var departmentAuth = Ufida.T.SCM.Base.SCMAuth.GetDepartmentAuth();
            var warehouseAuth = Ufida.T.SCM.Base.SCMAuth.GetWarehouseAuth();
            // Doubling single quotes keeps idUser inside its quoted literal. A null idUser becomes
            // an empty string, so the where clause matches no rows.
            var updatedSql = string.Format(updateSql, partnerAuth, departmentAuth, warehouseAuth, (idUser ?? string.Empty).Replace("'", "''"));
            dao.ExecuteNonQuery(updatedSql);
        }
    }
}
