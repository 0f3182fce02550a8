/*
 * Builds inventory lines from the BOM tree by passing the voucher to the process-layer algorithm
 * of the same class name, after two gates that can stop the run. The first gate looks for
 * non-disabled BOMs linked to the user and voucher type through MP_BomRelation whose voucher state
 * differs from the literal in the query. The second gate, used only for MRP with substitutes
 * considered, does the same for default substitutes. When a gate finds rows, it caches the
 * matching list under a key built from the logged-in user id and voucher type and throws a
 * BusinessException, so the algorithm runs only when both gates pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using System.Data.SqlClient;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    public class InventoryLineFromBomTreeGnerator:AbstractInventoryLineGenerator
    {
        public InventoryLineFromBomTreeGnerator(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
            : base(mrpPraVoucher, option)
		{
		}

        /// <summary>
        /// Both checks run before the request is built; if either one throws, the algorithm is
        /// never executed.
        /// </summary>
        public override void GenerateInventoryLines()
        {
            CheckAudit();

            CheckUnAuditSubstitute();
            Process.Base.domain.MRP.Algorithm.InventoryLineFromBomTreeGnerator proc = new Process.Base.domain.MRP.Algorithm.InventoryLineFromBomTreeGnerator();
            Ufida.T.Process.Base.Request req = new Process.Base.Request();
            // Only the voucher id is always set. The voucher type code and user are added by the
            // MRP or PRA branch below, so for any other voucher type the request carries just the
            // id.
            req.Param["idVoucherDTO"] = mrpPraVoucher.ID;
            //若是MRP
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                // MRP passes the option user and the substitute flag; the PRA branch passes the
                // user from MPComm.getPRAUser and no substitute flag.
                req.Param["voucherTypeCode"] = "MRP05";
                req.Param["idUser"] = option.IdUser;
                req.Param["isConsiderSubstitute"] = option.IsConsiderSubstitute;
            }
            //若是PRA
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                req.Param["voucherTypeCode"] = "MP2810";
                req.Param["idUser"] = MPComm.getPRAUser();
            }
            proc.Execute(req);
        }

        // 当有BOM需要审核时，审核BOM
        private void CheckAudit()
        {
            string sql = @"if exists(Select 1 from AA_Bom where id in (select idBOM from dbo.MP_BomRelation where idUser=@idUser and voucherTypeID=@voucherTypeID) AND voucherstate<> '189' AND disabled=0) SELECT 1 ELSE SELECT 0";
            // The query user defaults to the logged-in user, but for PRA it is replaced by
            // MPComm.getPRAUser, the same user the PRA request passes to the algorithm.
            string userId = BusinessContext.Current.UserInfo.UserID;
            string voucherTypeId = Convert.ToString(option.VoucherTypeID);
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                userId = MPComm.getPRAUser().ToString();
            }

            // Reuses the shared command of the current DB session and clears its parameters before
            // and after, so no parameters from other callers leak in or stay behind.
            SqlCommand cmd = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().Command as SqlCommand;
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            // A null value is sent as DBNull rather than leaving the parameter unset.
            cmd.Parameters.AddWithValue("@idUser", (object)userId ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@voucherTypeID", (object)voucherTypeId ?? DBNull.Value);
            // The query returns 1 when a matching BOM exists and 0 otherwise, read here as an int.
            int executeResult = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Parameters.Clear();
            if (executeResult == 1)
            {
                // The unaudited BOM list is cached under the logged-in user id and voucher type
                // before the error is thrown, so a later step can read it back with the same key.
                System.Collections.IList unAuditBomlist = GetUnAuditBOM(mrpPraVoucher.ID, Convert.ToString(option.VoucherTypeID));
                SCMCache.SetCache(@"InventoryLineFromBomTreeGnerator_" + BusinessContext.Current.UserInfo.UserID + "_" + Convert.ToString(option.VoucherTypeID), unAuditBomlist);
                // Throwing here ends GenerateInventoryLines; the message key identifies the
                // unaudited BOM case.
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("MP_MrpPra_00012");
            }
        }

        /// <summary>
        /// 查找未审核BOM
        /// </summary>
        /// <param name="idMRPPRAVoucher"></param>
        /// <returns></returns>
        public System.Collections.IList GetUnAuditBOM(object idMRPPRAVoucher, string idVoucherType)
        {
            //获取的列
            string OqlColumns = " id in (select idBOM from dbo.MP_BomRelation where idUser={0} and voucherTypeID={1} ) AND voucherstate<> '189' AND disabled=0";
            // An empty voucher type falls back to the PRA voucher type id before it goes into the
            // filter. The user choice below reads option.VoucherTypeID, not this parameter.
            if (string.IsNullOrEmpty(idVoucherType))
            {
                idVoucherType = Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID);
            }
            string userId = BusinessContext.Current.UserInfo.UserID;
            //如果是PRA
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                userId = MPComm.getPRAUser().ToString();
            }
            // Fills {0} with the user id and {1} with the voucher type; the resulting filter
            // mirrors the condition in CheckAudit's SQL.
            OqlColumns = string.Format(OqlColumns, userId, idVoucherType);
            NewDTOPersister dTOPersister = new NewDTOPersister();
            OqlCommand cmd = new OqlCommand();
            cmd.WhereOql = OqlColumns;
            // Returns the matching BOMDTO rows as a non-generic IList.
            return dTOPersister.Search(new BOMDTO(), cmd);
        }

        // 当有替代关系需要审核时，审核替代
		private void CheckUnAuditSubstitute()
        {
            // Runs only for MRP with substitutes considered; PRA runs, and MRP runs that ignore
            // substitutes, skip this gate.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID))
                &&  option.IsConsiderSubstitute)
            {
                // Same shape as CheckAudit's query, but limited to non-null substitute links and
                // to default substitutes.
                string sql = @"if exists(Select 1 from AA_Substitute where id in (select IdSubstituteDTO from dbo.MP_BomRelation where idUser=@idUser and voucherTypeID=@voucherTypeID AND IdSubstituteDTO IS NOT NULL) AND voucherstate<> '189' AND disabled=0 " +
                    @" AND isDefault=1 ) SELECT 1 ELSE SELECT 0";
                // Unlike CheckAudit, the user here is always the logged-in user, since this gate
                // applies only to MRP.
                string userId = BusinessContext.Current.UserInfo.UserID;
                string voucherTypeID = Convert.ToString(option.VoucherTypeID);

                SqlCommand cmd = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().Command as SqlCommand;
                cmd.CommandText = sql;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@idUser", (object)userId ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@voucherTypeID", (object)voucherTypeID ?? DBNull.Value);
                int executeResult = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.Parameters.Clear();
                if (executeResult == 1)
                {
                    // Cached under its own key prefix, so it does not overwrite the unaudited BOM
                    // list.
                    System.Collections.IList unAuditBomlist = GetUnAuditSubstitute(mrpPraVoucher.ID, Convert.ToString(option.VoucherTypeID));
                    SCMCache.SetCache(@"InventoryLineFromBomTreeGnerator_UnAuditSubstitute_" + BusinessContext.Current.UserInfo.UserID + "_" + Convert.ToString(option.VoucherTypeID), unAuditBomlist);
                    throw new Ufida.T.EAP.ErrorInfo.BusinessException("MP_MrpPra_UnAuditSubstitute");
                }
            }
        }


        /// <summary>
        /// 查找未审核替代 
        /// </summary>
        /// <param name="idMRPPRAVoucher"></param>
        /// <returns></returns>
        public System.Collections.IList GetUnAuditSubstitute(object idMRPPRAVoucher, string idVoucherType)
        {
            //获取的列
            string OqlColumns = " id in (select IdSubstituteDTO from dbo.MP_BomRelation where idUser={0} and voucherTypeID={1} AND IdSubstituteDTO IS NOT NULL ) AND voucherstate<> '189' AND disabled=0 " +
                 @"AND isDefault=1 ";
            // Always the logged-in user, matching the user in CheckUnAuditSubstitute's query.
            string userId = BusinessContext.Current.UserInfo.UserID;
            OqlColumns = string.Format(OqlColumns, userId, idVoucherType);
            NewDTOPersister dTOPersister = new NewDTOPersister();
            OqlCommand cmd = new OqlCommand();
            cmd.WhereOql = OqlColumns;
            return dTOPersister.Search(new SubstituteDTO(), cmd);
        }
    }
}
