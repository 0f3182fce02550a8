// Stand-in for the convertor that makes a sale order from a saved sale order (SaleOrderConvertorFactory's, which no part
// holds): written from SaleOrderBP's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.DTO;

namespace Ufida.T.UA.SA.SaleOrder.Convertor
{
    public class SaleOrderFromSaleOrderConvertor : Ufida.T.ST.Interface.ISaleOrderConvertor
    {
        private readonly Ufida.T.SA.BE.VoucherBE<SaleOrderDTO> be = new Ufida.T.SA.BE.VoucherBE<SaleOrderDTO>();
        private readonly Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceType;

        public SaleOrderFromSaleOrderConvertor(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceType)
        {
            this.sourceType = sourceType;
        }

        /// <summary>A new, unaudited order with the saved order's head and lines, each line pointing at the line it came from;
        /// SaleOrder_SourceNotFound (this stand-in's code) where no order has the ID.</summary>
        public SaleOrderDTO Convert(object sourceVoucherID)
        {
            SaleOrderDTO source = be.FindById(sourceVoucherID);
            if (source == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("SaleOrder_SourceNotFound", System.Convert.ToString(sourceVoucherID));
            }
            SaleOrderDTO order = be.Copy(source);
            for (int i = 0; i < order.SaleOrderDetails.Count; i++)
            {
                Relate(order.SaleOrderDetails[i], source, source.SaleOrderDetails[i]);
            }
            order.SourceVoucherType = SourceType();
            order.IdsourceVoucherType = System.Convert.ToString(sourceType.ID);
            order.SourceVoucherId = source.ID;
            order.SourceVoucherCode = source.Code;
            order.Status = Ufida.T.EAP.Domains.DTOStatus.New;
            return order;
        }

        /// <summary>The order given, with a new line for each saved order line of the IDs (its customer that of the first
        /// line's order where it has none); SaleOrder_SourceNotFound where a line of an ID isn't saved.</summary>
        public SaleOrderDTO ConvertFromDetail(SaleOrderDTO dto, IList<object> ids2)
        {
            foreach (object id in ids2)
            {
                long lineId;
                System.Data.DataTable rows = !long.TryParse(System.Convert.ToString(id), out lineId) ? null : Ufida.T.EAP.Dal.DBSessionFactory.getDBSession()
                    .findTable("select idSaleOrderDTO from SA_SaleOrder_b where id = @id", new Dictionary<string, object> { { "@id", lineId } }).DataTable;
                SaleOrderDTO source = rows == null || rows.Rows.Count == 0 ? null : be.FindById(rows.Rows[0][0]);
                if (source == null)
                {
                    throw new Ufida.T.EAP.ErrorInfo.BusinessException("SaleOrder_SourceNotFound", System.Convert.ToString(id));
                }
                SaleOrderDetailDTO sourceLine = source.SaleOrderDetails.First(x => System.Convert.ToString(x.ID) == System.Convert.ToString(id));
                if (dto.IdsettleCustomer == null)
                {
                    dto.IdsettleCustomer = source.IdsettleCustomer;
                    dto.SettleCustomer = source.SettleCustomer;
                    dto.Customer = source.Customer;
                }
                SaleOrderDTO copy = be.Copy(new SaleOrderDTO { SaleOrderDetails = new List<SaleOrderDetailDTO> { sourceLine } });
                SaleOrderDetailDTO line = copy.SaleOrderDetails[0];
                Relate(line, source, sourceLine);
                line.Status = Ufida.T.EAP.Domains.DTOStatus.New;
                dto.SaleOrderDetails.Add(line);
            }
            return dto;
        }

        /// <summary>The same as Convert: the source is this program's own sale order.</summary>
        public SaleOrderDTO CollaborateFromSourceId(object sourceVoucherId)
        {
            return Convert(sourceVoucherId);
        }

        /// <summary>Marks the source of another organ as collaborated: orders made from this program's orders have no such
        /// source, so there is nothing to mark.</summary>
        public void UpdateCollaborateData(SaleOrderDTO saleOrderDTO, object idCollaborateUpVoucher, object collaborteToDraft, string sourceTs)
        {
        }

        /// <summary>The same as the four-argument form.</summary>
        public void UpdateCollaborateData(object p0, object idCollaborateUpVoucher, object p2)
        {
        }

        /// <summary>A voucher type of the source's ID and code: each line its own (the voucher is kept as a graph).</summary>
        private Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO SourceType()
        {
            var type = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = sourceType.ID, Code = sourceType.Code, Name = sourceType.Name };
            ((Ufida.T.EAP.Domains.DTO)type).ID = sourceType.ID;
            ((Ufida.T.EAP.Domains.DTO)type).Code = sourceType.Code;
            return type;
        }

        /// <summary>Points the new line at the source line (its voucher, code, type and ID); its data source is the source
        /// line's, else the source order's, else 01 (made in this program).</summary>
        private void Relate(SaleOrderDetailDTO line, SaleOrderDTO source, SaleOrderDetailDTO sourceLine)
        {
            line.SourceVoucherType = SourceType();
            line.SourceVoucherId = source.ID;
            line.SourceVoucherCode = source.Code;
            line.SourceVoucherDetailId = sourceLine.ID;
            line.DataSource = sourceLine.DataSource ?? source.DataSource ?? Ufida.T.SCM.Base.SCMEnum.GetEnumValue("DataSource", "01");
            line.ExecutedQuantity = null;
        }
    }
}
