// Stand-in for Ufida.T.MP.Interface.IManufactureOrder, which no part holds: the manufacture order service (written from
// its callers), which 005's ManufactureOrderBP implements.
using System;
using System.Collections;

namespace Ufida.T.MP.Interface
{
    /// <summary>
    /// Each member is a bare signature: what the lookups, update-back and auto creation do rests
    /// wholly on the implementing class.
    /// </summary>
    public interface IManufactureOrder
    {
        Ufida.T.MP.DTO.ManufactureOrderDetailDTO FindDetailById(object detailId);

        void UpdateBack(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto, string operationType);

        Ufida.T.EAP.Data.UFTable FindProcessorDetailTable(string p0, string p1);

        IList FindDetailList(string p0, string p1);

        void AutoCreate(Ufida.T.SA.DTO.SaleDeliveryDTO sa);

        void AutoDelete(Ufida.T.SA.DTO.SaleDeliveryDTO dto);

        Ufida.T.EAP.Data.UFTable FindDetailTable(string findOql, string searchOql, bool p2);

        Ufida.T.MP.DTO.ManufactureOrderDTO GetInstance(object args);

        void GetMaterialByProductApplyBom(System.Collections.Generic.IList<Ufida.T.MP.DTO.ManufactureOrderDetailDTO> detailDTOs);
    }
}
