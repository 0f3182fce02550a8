// Stand-in for Ufida.T.SA.DTO.SaleOrderSubscriptionDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderSubscriptionDTO
    {
        public decimal? OrigAmount { get; set; }
        public dynamic Amount { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public object IdsettleStyle { get; set; }
        public object IdbankAccount { get; set; }
        public dynamic IdsaleOrderDTO { get; set; }
        public Ufida.T.AA.DTO.SettleStyleDTO SettleStyle { get; set; }
        public Ufida.T.AA.DTO.BankAccountDTO BankAccount { get; set; }
        public string Idproject { get; set; }
        public dynamic Project { get; set; }
        public string Code { get; set; }
        public dynamic Ts { get; set; }
        public dynamic BillNo { get; set; }
        public dynamic ID { get; set; }
        public SaleOrderDTO SaleOrder { get; set; }
        public decimal? OrigProjectAmount { get; set; }
        public dynamic ProjectAmount { get; set; }
        public static string PROP_IdsettleStyle { get; set; }
        public static string PROP_IdbankAccount { get; set; }
        public static string PROP_OrigAmount { get; set; }
        public static string PROP_BillNo { get; set; }
        public List<dynamic> ChangedProperty { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }
    }
}
