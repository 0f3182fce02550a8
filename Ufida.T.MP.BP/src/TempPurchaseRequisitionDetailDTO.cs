/*
 * Extends the purchase order detail with a demanding date, the id of its purchase requisition and
 * a reference to a TempPurchaseRequisitionDTO header. All three are plain stored properties with
 * no checks, and the id is typed as object.
 */
using Ufida.T.PU.DTO;
using System;

namespace Ufida.T.MP.BP
{
    //采购类的定义需引用采购共享类
    public class TempPurchaseRequisitionDetailDTO : PurchaseOrderDetailDTO
    {
        private DateTime demandingDate;
        public DateTime DemandingDate
        {
            get { return demandingDate; }
            set { demandingDate = value; }
        }
        private object idPurchaseRequisitionDTO;
        public object IdPurchaseRequisitionDTO
        {
            get { return idPurchaseRequisitionDTO; }
            set { idPurchaseRequisitionDTO = value; }
        }
        private TempPurchaseRequisitionDTO purchaseRequisition;
        public TempPurchaseRequisitionDTO PurchaseRequisition
        {
            get { return purchaseRequisition; }
            set { purchaseRequisition = value; }
        }
    }
}
