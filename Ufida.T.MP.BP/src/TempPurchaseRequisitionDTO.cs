/*
 * Purchase order header type with no added members, which TempPurchaseRequisitionDetailDTO
 * references as its requisition.
 */
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DTO;
using Ufida.T.EAP.DTO.Persister;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.PU.DTO;

namespace Ufida.T.MP.BP
{
    public class TempPurchaseRequisitionDTO : PurchaseOrderDTO
    {
    }
}
