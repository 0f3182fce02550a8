/*
 * Base for the available-quantity queries: subclasses implement Query, GetSingleAqQueries and
 * GetQuerySQL, and this class supplies shared helpers for building SQL and trace text.
 * CreateInsertAvailableTableSql rebuilds the MP_Available rows of one user and voucher type from
 * MP_Sku, reading the protected option field, so a subclass must set that field before calling it.
 * GetAqStructName turns a quantity struct into its display label, and AppendString adds a labelled
 * separator to a text builder.
 */
namespace Ufida.T.MP.BP
{
    using System.Text;
    using Ufida.T.EAP.Dal;
    using Ufida.T.MP.DTO;

    public abstract class AbstractAqQuery : IAqQuery
    {
        /// <summary>
        /// This class never assigns it, and CreateInsertAvailableTableSql reads it, so it stays
        /// null until a subclass stores an option here.
        /// </summary>
        protected ITimeAqOption option;
        public abstract void Query(ITimeAqOption option);
        /// <summary>
        /// 没有加过滤条件的物料查询方法
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        protected abstract System.Collections.Generic.List<IAqStruct> GetSingleAqQueries(ITimeAqOption option);
        public abstract string GetQuerySQL(ITimeAqOption option);

        /// <summary>
        /// The DELETE comes first so repeated calls do not pile up rows: the batch removes the
        /// user's existing rows for this voucher type, then copies one row per matching MP_Sku Id.
        /// IdUser and VoucherTypeID are formatted into the text unquoted, as {0} and {1} in both
        /// statements.
        /// </summary>
        protected string CreateInsertAvailableTableSql()
        {
            return string.Format(@" DELETE FROM MP_Available where idUser ={0} and voucherTypeID ={1};
                           INSERT INTO MP_Available(IdSku,idUser,voucherTypeID) 
                                SELECT Sku.Id,{0},{1} 
                                  FROM MP_Sku AS Sku 
                                 WHERE Sku.idUser ={0} and Sku.voucherTypeID ={1}", option.IdUser, option.VoucherTypeID);
        }

        /// <summary>
        /// Adds a CRLF, a run of dashes, the memo, another run of dashes and a CRLF, so each call
        /// starts a visibly separate section of the text.
        /// </summary>
        public void AppendString(StringBuilder builder, string memoto)
        {
            builder.Append("\r\n------------------------ " + memoto + "--------------------------\r\n");
        }

        /// <summary>
        /// Checks the runtime type in the fixed order below and returns the first match's label, so
        /// a type deriving from an earlier one gets that earlier label. Null or an unlisted type
        /// gives an empty string. A label holding a slash names both the audited quantity and its
        /// unaudited variant.
        /// </summary>
        public string GetAqStructName(IAqStruct aqStruct)
        {
            if (aqStruct is ExistingQuantityStruct)
            {
                return "现存量";
            }
            if (aqStruct is SafeQuantityStruct)
            {
                return "安全库存";
            }
            if (aqStruct is LowQuantityStruct)
            {
                return "最低库存";
            }
            if (aqStruct is PurchaseOrderOnWayQuantityStruct)
            {
                return "采购订单在途量/采购订单在途量（未审）";
            }
            if (aqStruct is PurchaseArrivalQuantityStruct)
            {
                return "进货待入量";
            }
            if (aqStruct is PurchaseForReceiveQuantityStruct)
            {
                return "采购入库待入量";
            }
            if (aqStruct is OnProducingQuantityStruct)
            {
                return "生产待入量/生产待入量（未审）";
            }
            if (aqStruct is ProductForReceiveQuantityStruct)
            {
                return "产成品待入量";
            }
            if (aqStruct is TransOnWayQuantityStruct)
            {
                return "调拨在途量";
            }
            if (aqStruct is OtherOnWayQuantityStruct)
            {
                return "其他在途量";
            }
            if (aqStruct is SaleDeliveryQuantityStruct)
            {
                return "销售待出量";
            }
            if (aqStruct is ForSaleOrderQuantityStruct)
            {
                return "销售订单占用量/销售订单占用量（未审）";
            }
            if (aqStruct is StockRequestForReceiveQuantityStruct)
            {
                return "要货待入量";
            }
            if (aqStruct is DistributionForReceiveQuantityStruct)
            {
                return "配货待入量";
            }
            if (aqStruct is DistributionForDispatchQuantityStruct)
            {
                return "配货待出量";
            }
            if (aqStruct is ForSaleDispatchQuantityStruct)
            {
                return "销售出库待出量";
            }
            if (aqStruct is ProduceForDispatchQuantityStruct)
            {
                return "生产待发量/生产待发量（未审）";
            }
            if (aqStruct is MaterialForSendQuantityStruct)
            {
                return "材料待发量";
            }
            if (aqStruct is TransForDispatchQuantityStruct)
            {
                return "调拨待发量";
            }
            if (aqStruct is OtherForDispatchQuantityStruct)
            {
                return "其他待发量";
            }
            if (aqStruct is PurchaseRequisitionQuantityStruct)
            {
                return "请购量/请购量（未审）";
            }
            return string.Empty;
        }
        
    }
}
