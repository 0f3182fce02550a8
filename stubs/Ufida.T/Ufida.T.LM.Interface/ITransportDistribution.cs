// Stand-in for Ufida.T.LM.Interface.ITransportDistribution, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.LM.Interface
{
    public interface ITransportDistribution
    {
        void HandleDistributionMode(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void InsertUpdateBackReTryTable(List<string> p0);

        void AfterSignGenPaymentRecord(Ufida.T.SA.DTO.SaleOrderDTO dtoOk);

        void Create(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Update(Ufida.T.SA.DTO.SaleOrderDTO oldDTO, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Delete(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Audit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void UnAudit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Open(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Close(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Update(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryOldDTO, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO);

        void Delete(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO);

        void Audit(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO);

        void UnAudit(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO);

        void HandleDistributionMode(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO);

        void Create(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO);

        void DeliveryStatusToB2B(Ufida.T.SA.DTO.DistributionLogisticsStatusSyncB2B status);
    }
}
