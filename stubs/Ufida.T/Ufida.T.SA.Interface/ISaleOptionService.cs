// Stand-in for Ufida.T.SA.Interface.ISaleOptionService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ISaleOptionService
    {
        bool NeedAudit(string voucherTypeCode);

        Ufida.T.AA.DTO.InventoryMutiCodeDTO GetCustomerInventoryCodeDTO(string strIdcustomer, string strIdinventory, string strIdunit, string strPropName);

        bool IsAmountBySaleDelivery();

        dynamic GetRecivingMaturity(object hostDTO);

        dynamic GetUserID();

        bool IsSAPriceQueryFromSaleDelivery();

        dynamic GetLoginDate();
    }
}
