// Stand-in for Ufida.T.SA.DTO.SaleControlBP, which no part holds: written from its callers; the lowest price control
// hands on to the voucher type's control (006's *LowestPriceControlBP).
using System;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleControlBP
    {
        /// <summary>The lowest price control of the voucher's type (the ILowestPriceControlBP named after it) on the voucher.</summary>
        public SaleControlParameterDTO LowestPriceControl(SADTO voucher, out DataTable dt)
        {
            string name = voucher.GetType().Name.Substring(0, voucher.GetType().Name.Length - "DTO".Length) + "LowestPriceControlBP";
            Type control = Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().Find(
                t => t.Name == name && typeof(Ufida.T.AA.Interface.PriceStrategy.ILowestPriceControlBP).IsAssignableFrom(t));
            return ((Ufida.T.AA.Interface.PriceStrategy.ILowestPriceControlBP)Activator.CreateInstance(control)).Execute(voucher, out dt);
        }

        public object GetCustomerMinRecivingMaturity(object settleCustomerId, object p1)
        {
            throw new NotImplementedException();
        }

        public object GetClerkMinRecivingMaturity(object clerkId, object p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>Keeps each line's price with tax as its inventory's latest sale price in its unit (SA_InventoryPriceTrace).</summary>
        public void SetLastedPrice(object saleDeliveryDTO, object p1)
        {
            foreach (SaleDeliveryDetailDTO line in ((SaleDeliveryDTO)saleDeliveryDTO).SaleDeliveryDetails)
            {
                object unit = line.Idunit != 0 ? line.Idunit : line.Unit == null ? null : line.Unit.ID;
                if (line.Idinventory == 0 || unit == null || line.OrigTaxPrice == null)
                {
                    continue;
                }
                Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().executeNonQuery(
                    "insert into SA_InventoryPriceTrace (idinventory, idunit, latestsaleprice) values (@inventory, @unit, @price) "
                    + "on conflict (idinventory, idunit) do update set latestsaleprice = excluded.latestsaleprice",
                    new[] { new System.Data.SqlClient.SqlParameter("@inventory", Convert.ToInt64(line.Idinventory)), new System.Data.SqlClient.SqlParameter("@unit", Convert.ToInt64(unit)),
                        new System.Data.SqlClient.SqlParameter("@price", (decimal)line.OrigTaxPrice) });
            }
        }
    }
}
