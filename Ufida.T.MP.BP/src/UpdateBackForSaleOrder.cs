/*
 * Keeps counters on source rows in step with MRP and PRA vouchers built from sale orders. An MRP
 * voucher updates sale order and intended sale order detail rows, and a PRA voucher also updates
 * stock request detail rows. Each update raises or lowers a count column and a has-flag on the
 * source detail rows the voucher's lines point to, and touches the matching source header rows. On
 * creation it refuses a voucher dated before its latest source.
 */
using System;
using System.Data;
using Ufida.T.DI.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SM.VoucherSetting.DTO;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    internal class UpdateBackForSaleOrder<M> : UpdateBackForSource<M> where M : DTO
    {
        public UpdateBackForSaleOrder(M dto, SourceTypeEnum sourceType)
            : base(dto, sourceType)
        {

        }

        public override void UpdateBackByCreate()
        {
            // The generic type is matched exactly, so an M that is the base DTO or a subclass
            // triggers neither update.
            if (typeof(M) == typeof(MRPDTO))
            {
                UpdateMRP(MRPPRAOprateType.ADD);
            }

            if (typeof(M) == typeof(PraVoucherDTO))
            {
                UpdatePRA(MRPPRAOprateType.ADD);
            }
        }

        public override void UpdateBackByDelete()
        {
            if (typeof(M) == typeof(MRPDTO))
            {
                UpdateMRP(MRPPRAOprateType.Delete);
            }

            if (typeof(M) == typeof(PraVoucherDTO))
            {
                UpdatePRA(MRPPRAOprateType.Delete);
            }
        }

        //更新MRP
        private void UpdateMRP(MRPPRAOprateType oprateType)
        {
            //更新销售订单行的分配等待次数
            UpdateBackForSource(dto, new SaleOrderDetailDTO(), "mrprequiretimes"
                , "hasMRP", oprateType);

            //更新预计销售订单行的分配次数
            UpdateBackForSource(dto, new IntendSaleOrderDetailDTO(), "totalMRPCount"
                , "hasMRP", oprateType);
        }

        //更新PRA
        private void UpdatePRA(MRPPRAOprateType oprateType)
        {
            //更新销售订单行的分配等待次数
            UpdateBackForSource(dto, new SaleOrderDetailDTO(), "praRequireTimes"
                , "hasPRA", oprateType);

            //预计销售订单行的分配次数
            UpdateBackForSource(dto, new IntendSaleOrderDetailDTO(), "totalPRACount"
                , "hasPRA", oprateType);

            //备货单
            UpdateBackForSource(dto, new StockRequestDetailDTO(), "totalPRACount"
              , "hasPRA", oprateType);

        }

        private void UpdateBackForSource(DTO voucherDTO, DTO sourceDetailDTO, string totalCountName, string hasName,
            MRPPRAOprateType oprateType)
        {
            DBSession d = DBSessionFactory.getDBSession();
            // These voucher type records for sale order, intended sale order and stock request
            // supply the source type IDs stored on the voucher lines.
            VoucherTypeDTO vt = AAInforHelper.GetVoucherTypeExt("SA03");
            VoucherTypeDTO mvt = AAInforHelper.GetVoucherTypeExt("MP01");
            VoucherTypeDTO svt = AAInforHelper.GetVoucherTypeExt("DI15");
            string sql = string.Empty;
            string mswordsql = string.Empty;
            string idSourceType = string.Empty;
            string archSourceVoucherTableName = string.Empty;
            // Matching is by type name only; an unrecognized detail type leaves the source type
            // and header table empty.
            if (typeof(IntendSaleOrderDetailDTO).Name == sourceDetailDTO.GetType().Name)
            {
                idSourceType = mvt.ID.ToString();
                archSourceVoucherTableName = ORM.getTableName(new IntendSaleOrderDTO());
            }
            else if (typeof(SaleOrderDetailDTO).Name == sourceDetailDTO.GetType().Name)
            {
                idSourceType = vt.ID.ToString();
                archSourceVoucherTableName = ORM.getTableName(new SaleOrderDTO());
            }
            else if (typeof(StockRequestDetailDTO).Name == sourceDetailDTO.GetType().Name)
            {
                idSourceType = svt.ID.ToString();
                archSourceVoucherTableName = ORM.getTableName(new StockRequestDTO());
            }
            // PRA vouchers link their lines through the PRA compute table, while an MRPDTO uses
            // the MRP detail table keyed by idMRPDTO; this check looks at the runtime type of dto,
            // not at M.
            string praComputeVoucherTableName = ORM.getTableName(new PraComputeVoucherDTO());
            string praVoucherDTOColumn = "idPraVoucherDTO";
            if (this.dto is MRPDTO)
            {
                praComputeVoucherTableName = ORM.getTableName(new MRPDetailDTO());
                praVoucherDTOColumn = "idMRPDTO";
            }
            if (oprateType == MRPPRAOprateType.ADD)
            {
                // ADD raises the count by one, treating null as 0, and sets the flag to 1, e.g. a
                // null count becomes 1 and a count of 2 becomes 3.
                sql = string.Format(@"
                        UPDATE {0} SET {1}=ISNULL({1},0)+1,{2}=1
                        WHERE ID IN (SELECT sourceVoucherDetailId FROM {3} WHERE {4}='{5}' AND idsourcevouchertype='{6}');
                      ",
                    ORM.getTableName(sourceDetailDTO), totalCountName, hasName, praComputeVoucherTableName,
                    praVoucherDTOColumn, voucherDTO.ID.ToString(), idSourceType);
                // The header rows of the same sources are updated with Code set to itself, so no
                // value changes.
                mswordsql = string.Format(@"
                        UPDATE {0} SET Code=Code 
                        WHERE ID IN (SELECT sourceVoucherId FROM {1} WHERE {2}='{3}' AND idsourcevouchertype='{4}');
                      
                         ", archSourceVoucherTableName,
                    praComputeVoucherTableName, praVoucherDTOColumn, voucherDTO.ID.ToString(), idSourceType);
                sql += mswordsql;
                string sqlCheckDate = string.Empty;
                // Fetches the latest date among the source headers; no row or a null date falls
                // back to DateTime.MinValue, which no voucher date can be earlier than.
                sqlCheckDate = @"
                        Select max(voucherdate) as voucherdate from {0}  
                        WHERE ID IN (SELECT sourceVoucherId FROM {1} WHERE {2}='{3}' AND idsourcevouchertype='{4}');                      
                         ";
                sqlCheckDate = string.Format(sqlCheckDate,
                   archSourceVoucherTableName,
                    praComputeVoucherTableName, praVoucherDTOColumn, voucherDTO.ID.ToString(), idSourceType);
                DataTable dtSourceVoucherDate = d.findDataTable(sqlCheckDate);
                DateTime? sourceDate;
                if (dtSourceVoucherDate.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(dtSourceVoucherDate.Rows[0]["voucherdate"])))
                    {
                        sourceDate = TPDateTime.DBToDateTime(dtSourceVoucherDate.Rows[0]["voucherdate"]);
                    }
                    else
                    {
                        sourceDate = DateTime.MinValue;
                    }
                }
                else
                {
                    sourceDate = DateTime.MinValue;
                }

                // This check runs before any update executes, so a voucher dated earlier than its
                // newest source throws and leaves the counters unchanged.
                if (Convert.ToDateTime(voucherDTO.GetFieldValue("VoucherDate")) < sourceDate)
                {
                    throw new BusinessException("MP_IntendSaleOrder_SelectIntendSaleOrder_00001");
                }
            }
            else
            {
                // Delete lowers the count but never below 0, and keeps the flag at 1 only while
                // the old count was above 1. Both CASEs read the value from before the update,
                // e.g. 2 becomes 1 with flag 1, and 1 becomes 0 with flag 0.
                sql = string.Format(@"
                        UPDATE {0}
                        SET {1}=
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
                        WHERE ID IN (
                        SELECT sourceVoucherDetailId FROM {3} 
                        WHERE {4}='{5}' 
                        AND idsourcevouchertype='{6}'
                        );
                    ", ORM.getTableName(sourceDetailDTO),
                    totalCountName, hasName, praComputeVoucherTableName, praVoucherDTOColumn, voucherDTO.ID.ToString(),
                     idSourceType);
                mswordsql = string.Format(@"
                        UPDATE {0} SET Code=Code 
                        WHERE ID IN (SELECT sourceVoucherId FROM {1} WHERE {2}='{3}' AND idsourcevouchertype='{4}');
                      
                         ", archSourceVoucherTableName,
                    praComputeVoucherTableName, praVoucherDTOColumn, voucherDTO.ID.ToString(), idSourceType);
                sql += mswordsql;
            }

            // The connection is opened only if it is not already open, and it is closed after the
            // batch runs.
            if (d.Conn.State != ConnectionState.Open)
            {
                d.openConn();
            }
            d.executeNonQuery(sql);
            d.close();
        }
    }
}
