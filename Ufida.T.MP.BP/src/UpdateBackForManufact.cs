/*
 * Keeps the PRA count and has-PRA flag on manufacture and outsource order detail rows in step when
 * a PRA voucher is created or deleted. Both overrides act only when M is exactly PraVoucherDTO.
 * UpdatePRA runs the same routine for outsource details and then for manufacture details. Each run
 * finds the linked source rows through the PraComputeVoucherDTO table by PRA id and source voucher
 * type. It refuses a PRA voucher dated before its latest linked source order, and only then
 * updates the detail counters and the header rows in one batch.
 */
using System;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.OM.DTO;

using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Dal;
using Ufida.T.MP.BE;
using Ufida.T.EAP.DataStruct;
using Ufida.T.SM.VoucherSetting.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The dto and sourceType values come from the base class constructor.
    /// </summary>
    class UpdateBackForManufact<M> : UpdateBackForSource<M>
        where M : Ufida.T.EAP.Domains.DTO
    {
        public UpdateBackForManufact(M dto, SourceTypeEnum sourceType)
            : base(dto, sourceType)
        {
        }

        public override void UpdateBackByCreate()
        {
            // This is an exact type comparison, so a type derived from PraVoucherDTO does nothing.
            if (typeof(M) == typeof(PraVoucherDTO))
            {
                //更新源单PRA标志和总量
                UpdatePRA(MRPPRAOprateType.ADD);
            }
        }

        public override void UpdateBackByDelete()
        {
            if (typeof(M) == typeof(PraVoucherDTO))
            {
                //更新源单PRA标志和总量
                UpdatePRA(MRPPRAOprateType.Delete);
            }
        }

        private void UpdatePRA(MRPPRAOprateType oprateType)
        {
            // The two tables spell the count column with different casing, so each call passes its
            // own name.
            UpdateBackForSource(dto, new OutSourceOrderDetailDTO(), "totalpracount", "hasPRA", oprateType);
            UpdateBackForSource(dto, new ManufactureOrderDetailDTO(), "totalPRACount", "hasPRA", oprateType);
        }

        /// <summary>
        /// voucherDTO selects the detail rows, while the dto field drives the header update and the
        /// date check. UpdatePRA passes dto for both, so they refer to the same PRA voucher.
        /// </summary>
        private void UpdateBackForSource(EAP.Domains.DTO voucherDTO, EAP.Domains.DTO sourceDetailDTO, string totalCountName, string hasName, MRPPRAOprateType oprateType)
        {
            EAP.Dal.DBSession sqlSession = EAP.Dal.DBSessionFactory.getDBSession();

            //查询物料需求结果来源单据类型
            SM.VoucherSetting.DTO.VoucherTypeDTO MPFOYType = MP.BE.AAInforHelper.GetVoucherTypeExt("MP05");
            SM.VoucherSetting.DTO.VoucherTypeDTO OMFOYType = MP.BE.AAInforHelper.GetVoucherTypeExt("OM05");

            string upFTableName = string.Empty;
            string sourceVouTypeId = string.Empty;
            // Matching is on type names. Any other detail type leaves the table name and source
            // type id empty.
            if (typeof(ManufactureOrderDetailDTO).Name == sourceDetailDTO.GetType().Name)
            {
                sourceVouTypeId = MPFOYType.ID.ToString();
                upFTableName = ORM.getTableName(new ManufactureOrderDTO());
            }
            else if (typeof(OutSourceOrderDetailDTO).Name == sourceDetailDTO.GetType().Name)
            {
                sourceVouTypeId = OMFOYType.ID.ToString();
                upFTableName = ORM.getTableName(new OutSourceOrderDTO());
            }


            string upSql;
            if (oprateType == MRPPRAOprateType.ADD)
            {
                // Adding raises the count by one and sets the flag. For example, a null count
                // becomes 1 with the flag set to 1.
                upSql = @"
                        UPDATE {0} SET {1}=ISNULL({1},0) + 1,{2}=1
                        WHERE ID IN (SELECT sourceVoucherDetailId FROM {3} WHERE {4}='{5}' AND idsourcevouchertype='{6}');
                      ";
            }
            else
            {
                // Every expression in the SET clause reads the value before the update. A count of
                // 2 becomes 1 with the flag 1, a count of 1 becomes 0 with the flag 0, and a count
                // of 0 stays 0 with the flag 0.
                upSql = @"
                        UPDATE {0} SET 
                        {1}=
                        (
                            CASE WHEN (ISNULL({1},0)>0)
                            THEN {1}-1
                            ELSE 0
                            END
                        ),
                        {2}=
                        (
                            CASE WHEN (ISNULL({1},0)>1)
                            THEN 1
                            ELSE 0
                            END
                        )                        
                        WHERE ID IN (SELECT sourceVoucherDetailId FROM {3} WHERE {4}='{5}' AND idsourcevouchertype='{6}');
                      ";
            }

            upSql = string.Format(upSql, ORM.getTableName(sourceDetailDTO),
                totalCountName, hasName, ORM.getTableName(new PraComputeVoucherDTO()),
                "idPraVoucherDTO", voucherDTO.ID.ToString(), sourceVouTypeId);//PRA单id
            //增加对OM和MF单据表头进行更新表头时间戳操作

            string upFSql = @"
                        UPDATE {0} SET Code=Code 
                        WHERE ID IN (SELECT sourceVoucherId FROM {1} WHERE {2}='{3}' AND idsourcevouchertype='{4}');
                      
                         ";
            upFSql = string.Format(upFSql, upFTableName,
                ORM.getTableName(new PraComputeVoucherDTO()),
                "idPraVoucherDTO", dto.ID.ToString(), sourceVouTypeId);//PRA单id
            // The detail update and the header update are sent together as one batch.
            string upTogether = upSql + upFSql;


            string selStrT = string.Empty;
            // MAX returns one row even when nothing matches, with a null date in that case.
            selStrT = @"
                        Select max(voucherdate) as voucherdate from {0}  
                        WHERE ID IN (SELECT sourceVoucherId FROM {1} WHERE {2}='{3}' AND idsourcevouchertype='{4}');                      
                         ";
            selStrT = string.Format(selStrT, upFTableName,
                ORM.getTableName(new PraComputeVoucherDTO()),
                "idPraVoucherDTO", dto.ID.ToString(), sourceVouTypeId);//PRA单id

            System.Data.DataTable dt_a = sqlSession.findDataTable(selStrT);

            DateTime SourceDocDateTime;
            // No row or a null date gives DateTime.MinValue, so the date check below passes.
            if (dt_a.Rows.Count > 0)
            {
                if (!String.IsNullOrEmpty(Convert.ToString(dt_a.Rows[0]["voucherdate"])))
                {
                    SourceDocDateTime = Ufida.T.EAP.DataStruct.TPDateTime.DBToDateTime(dt_a.Rows[0]["voucherdate"]);
                }
                else
                {
                    SourceDocDateTime = DateTime.MinValue;
                }
            }
            else SourceDocDateTime = DateTime.MinValue;

            // The check runs for both add and delete. It throws before the batch executes, so no
            // counters or headers change. For example, a PRA voucher dated earlier than its latest
            // source order is rejected.
            if ((dto as PraVoucherDTO).VoucherDate < SourceDocDateTime)
            {
                throw new BusinessException("MP_IntendSaleOrder_SelectIntendSaleOrder_00001");
            }

            // The connection is opened only if it is not already open, and the session is closed
            // after the batch.
            if (sqlSession.Conn.State != System.Data.ConnectionState.Open)
                sqlSession.openConn();
            sqlSession.executeNonQuery(upTogether);
            sqlSession.close();

        }
    }
}
