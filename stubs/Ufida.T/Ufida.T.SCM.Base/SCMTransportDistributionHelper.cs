// Stand-in for Ufida.T.SCM.Base.SCMTransportDistributionHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SCM.Base
{
    public class SCMTransportDistributionHelper
    {
        public static bool AppCanReceiveRejection(Ufida.T.SA.DTO.SaleOrderDTO redOrigDto)
        {
            throw new NotImplementedException();
        }

        public static void ClearBOMField(Ufida.T.SA.DTO.SaleOrderDetailDTO detail)
        {
            throw new NotImplementedException();
        }

        public static void SetAppGenRedVoucher(Ufida.T.SA.DTO.SaleOrderDTO dtoOk, bool p1)
        {
            throw new NotImplementedException();
        }

        public static void SignedCanGenVoucher(Ufida.T.SA.DTO.SaleOrderDTO redOrigDto)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetRealTotalAmount(Ufida.T.SA.DTO.SaleOrderDTO redOrigDto)
        {
            throw new NotImplementedException();
        }

        public static string GetDistributionTime(Ufida.T.SA.DTO.DistributionUpdateBackVoucherEntity distributionInfo)
        {
            throw new NotImplementedException();
        }

        public static bool DistributionBasisIsNeedAudit()
        {
            throw new NotImplementedException();
        }

        public static bool CannotChangeRouteCarDriver(Ufida.T.SA.DTO.SaleOrderDTO oldDTO, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether logistics forbids the voucher's unaudit or delete: only a voucher in a distribution, which isn't used here.</summary>
        public static bool RedCannotDeleteUnaudit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            return false;
        }

        /// <summary>Whether logistics forbids the voucher's unaudit or delete: only a voucher in a distribution, which isn't used here.</summary>
        public static bool BlueCannotDeleteUnaudit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            return false;
        }

        /// <summary>Resets a distributed voucher's logistics properties on unaudit: only a voucher in a distribution has them.</summary>
        public static void UnauditHandleProperty(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1)
        {
        }

        public static bool CanNotDeleteUnauditByLogisticsStatus(object id)
        {
            throw new NotImplementedException();
        }

        public static List<string> GetDeletedRedVoucherDetailId(List<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetSignCountInfo(object idSendPerson, object idcustomer)
        {
            throw new NotImplementedException();
        }

        /// <summary>Records the delivery's drivers with the transport module: that module is not here, so none is recorded.</summary>
        public static void SaleDeliveryAddMultiDrivers(object saleDeliveryDTO)
        {
        }

        /// <summary>Whether the delivery changes its route or its deliverer once its logistics status (the old delivery's) is
        /// received, return cancelled or back in the warehouse.</summary>
        public static bool CannotChangeRouteCarDriver(Ufida.T.SA.DTO.SaleDeliveryDTO p0, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            Func<object, string> id = o => o == null ? null : Convert.ToString(((dynamic)o).ID);
            return p0 != null && p0.LogisticsStatus != null
                && new[] { SCMEnum.LogisticsStatus.Recieved, SCMEnum.LogisticsStatus.CancelReturn, SCMEnum.LogisticsStatus.RetWarehouse }.Any(s => s.Code == p0.LogisticsStatus.Code)
                && (id(p0.DistributionLine) != id(saleDeliveryDTO.DistributionLine) || Convert.ToString(p0.IdSendPerson ?? id(p0.SendPerson)) != Convert.ToString(saleDeliveryDTO.IdSendPerson ?? id(saleDeliveryDTO.SendPerson)));
        }

        /// <summary>Whether logistics forbids the voucher's unaudit or delete: only a voucher in a distribution, which isn't used here.</summary>
        public static bool RedCannotDeleteUnaudit(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            return false;
        }

        /// <summary>Whether logistics forbids the voucher's unaudit or delete: only a voucher in a distribution, which isn't used here.</summary>
        public static bool BlueCannotDeleteUnaudit(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO)
        {
            return false;
        }

        /// <summary>Resets a distributed voucher's logistics properties on unaudit: only a voucher in a distribution has them.</summary>
        public static void UnauditHandleProperty(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, string p1)
        {
        }

        public static List<string> GetDeletedRedVoucherDetailId(IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            throw new NotImplementedException();
        }
    }
}
