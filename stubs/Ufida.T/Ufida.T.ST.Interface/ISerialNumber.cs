// Stand-in for Ufida.T.ST.Interface.ISerialNumber, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface ISerialNumber
    {
        List<Ufida.T.SCM.DTO.SnAccountDetailDTO> GetSnList(string p0, string detailID);

        Ufida.T.EAP.Data.UFTable ManufactureReportGenerate(object mODetailID, object mODetailProcessID, object busiTypeCode, string p3);

        List<Ufida.T.MP.DTO.SnAccountDetailTraceBindDTO> GetBindIByProductBatch(object productBatch, bool p1);

        void DoSN(object dto);

        void UnDoSN(object dto);

        void MOCloseProccess(bool p0, Ufida.T.MP.DTO.ManufactureOrderDTO temp);

        List<Ufida.T.MP.DTO.SnAccountDetailTraceBindDTO> GetBindIByProductSerialNumberId(string vchCode_ManufactureReport, object detailId, object idSerialNumber, bool p3);

        dynamic FindIdBySerialNumberId(string p0);

        void SaleOrderSNOpen(Ufida.T.SA.DTO.SaleOrderDTO newDTO);

        void SaleOrderSNClose(Ufida.T.SA.DTO.SaleOrderDTO dtoCloned);

        dynamic GetSnAccountDTOBySNCode(List<string> codes, object param);

        void UnAuditSN(object saleDeliveryDTO);
    }
}
