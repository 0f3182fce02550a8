// Stand-in for the logistics module's distribution service (the transport management server isn't here): keeps what each voucher operation hands to it, in memory, and sends nothing on.
using System.Collections.Generic;

namespace Ufida.T.LM.Interface
{
    public class TransportDistributionService : ITransportDistribution
    {
        /// <summary>The operations handed over, each with its vouchers.</summary>
        public readonly List<object[]> Handed = new List<object[]>();

        public void HandleDistributionMode(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "HandleDistributionMode", saleOrderDTO });
        }

        public void InsertUpdateBackReTryTable(List<string> p0)
        {
            Handed.Add(new object[] { "InsertUpdateBackReTryTable", p0 });
        }

        public void AfterSignGenPaymentRecord(Ufida.T.SA.DTO.SaleOrderDTO dtoOk)
        {
            Handed.Add(new object[] { "AfterSignGenPaymentRecord", dtoOk });
        }

        public void Create(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "Create", saleOrderDTO });
        }

        public void Update(Ufida.T.SA.DTO.SaleOrderDTO oldDTO, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "Update", oldDTO, saleOrderDTO });
        }

        public void Delete(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "Delete", saleOrderDTO });
        }

        public void Audit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "Audit", saleOrderDTO });
        }

        public void UnAudit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "UnAudit", saleOrderDTO });
        }

        public void Open(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "Open", saleOrderDTO });
        }

        public void Close(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            Handed.Add(new object[] { "Close", saleOrderDTO });
        }

        public void Update(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryOldDTO, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Handed.Add(new object[] { "Update", saleDeliveryOldDTO, saleDeliveryDTO });
        }

        public void Delete(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Handed.Add(new object[] { "Delete", saleDeliveryDTO });
        }

        public void Audit(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Handed.Add(new object[] { "Audit", saleDeliveryDTO });
        }

        public void UnAudit(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Handed.Add(new object[] { "UnAudit", saleDeliveryDTO });
        }

        public void HandleDistributionMode(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Handed.Add(new object[] { "HandleDistributionMode", saleDeliveryDTO });
        }

        public void Create(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Handed.Add(new object[] { "Create", saleDeliveryDTO });
        }

        public void DeliveryStatusToB2B(Ufida.T.SA.DTO.DistributionLogisticsStatusSyncB2B status)
        {
            Handed.Add(new object[] { "DeliveryStatusToB2B", status });
        }
    }
}
