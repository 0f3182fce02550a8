// Stand-in for Ufida.T.MP.DTO.SnAccountDetailTraceBindDTO, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.MP.DTO
{
    public class SnAccountDetailTraceBindDTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic InventoryId { get; set; }
        public dynamic Inventory { get; set; }
        public DataTable SerialNumberId { get; set; }
        public dynamic SerialNumber { get; set; }
        public string SNCode { get; set; }
        public string Batch { get; set; }
        public dynamic Name { get; set; }
        public dynamic IdMaterialRdrecordDetail { get; set; }
        public dynamic IdManufactureOrderMaterial { get; set; }

        public void SetDynamicFieldValue(string p0, Ufida.T.EAP.Domains.EnumItem batchEnum)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Domains.EnumItem GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
