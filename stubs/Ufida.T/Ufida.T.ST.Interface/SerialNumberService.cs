// Stand-in for the stock module's serial number ledger (ISerialNumber), which no part holds: no inventory here is
// managed by serial number, so a voucher's lines carry none and there is nothing to record or undo for them.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public class SerialNumberService : ISerialNumber
    {
        public List<Ufida.T.SCM.DTO.SnAccountDetailDTO> GetSnList(string p0, string detailID)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable ManufactureReportGenerate(object mODetailID, object mODetailProcessID, object busiTypeCode, string p3)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.MP.DTO.SnAccountDetailTraceBindDTO> GetBindIByProductBatch(object productBatch, bool p1)
        {
            throw new NotImplementedException();
        }

        public void DoSN(object dto)
        {
        }

        public void UnDoSN(object dto)
        {
        }

        /// <summary>Releases (on close) or takes up again (on open) the serial numbers of the order's lines: they carry none.</summary>
        public void MOCloseProccess(bool p0, Ufida.T.MP.DTO.ManufactureOrderDTO temp)
        {
        }

        public List<Ufida.T.MP.DTO.SnAccountDetailTraceBindDTO> GetBindIByProductSerialNumberId(string vchCode_ManufactureReport, object detailId, object idSerialNumber, bool p3)
        {
            throw new NotImplementedException();
        }

        public dynamic FindIdBySerialNumberId(string p0)
        {
            throw new NotImplementedException();
        }

        public void SaleOrderSNOpen(Ufida.T.SA.DTO.SaleOrderDTO newDTO)
        {
        }

        public void SaleOrderSNClose(Ufida.T.SA.DTO.SaleOrderDTO dtoCloned)
        {
        }

        public dynamic GetSnAccountDTOBySNCode(List<string> codes, object param)
        {
            throw new NotImplementedException();
        }

        public void UnAuditSN(object saleDeliveryDTO)
        {
        }
    }
}
