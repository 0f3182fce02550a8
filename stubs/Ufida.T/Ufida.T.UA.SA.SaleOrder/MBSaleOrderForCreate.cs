// Stand-in for Ufida.T.UA.SA.SaleOrder.MBSaleOrderForCreate, which no part holds: the creation of the sale order that an
// online booking posts through the mobile app (006's MBSaleOrderBP.CreateYYSaleOrder).
using System;
using System.Linq;

namespace Ufida.T.UA.SA.SaleOrder
{
    public class MBSaleOrderForCreate
    {
        /// <summary>Creates the order for its customer (the customer archive's record of Idcustomer, else IdsettleCustomer;
        /// refused where there is none), with the mobile order's defaults (006's MBSaleOrderAdapter.SetDefaultValue: the
        /// login date, the native currency, a common sale, its maker, unaudited), through the sale order service; answers
        /// its ID and code.</summary>
        public CreatSaleOrderByReturnEntity CreateSaleOrderYY(Ufida.T.SA.DTO.SaleOrderDTO dto)
        {
            object id = dto.Idcustomer ?? dto.IdsettleCustomer;
            var customer = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IPartnerService>().FindById(id) as Ufida.T.AA.DTO.PartnerDTO;
            if (customer == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA_MB_NoCustomer", "客户不存在：" + id);
            }
            Type adapter = Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().First(t => t.FullName == "Ufida.T.SA.BP.MBSaleOrderAdapter");
            try
            {
                adapter.GetMethod("SetDefaultValue").Invoke(Activator.CreateInstance(adapter), new object[] { dto });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
            dto.Customer = customer;
            dto.Idcustomer = customer.ID;
            dto.SettleCustomer = customer;
            dto.IdsettleCustomer = Convert.ToString(customer.ID);
            dto.ReciveType = dto.ReciveType ?? Ufida.T.SA.DTO.SaleReciveType.Others;
            Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SA.Interface.ISaleOrderService>().Create(dto);
            return new CreatSaleOrderByReturnEntity { ID = dto.ID, Code = dto.Code };
        }
    }
}
