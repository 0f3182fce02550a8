// Stand-in for Ufida.T.SA.DTO.SaleOrderForPortal, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderForPortal
    {
        public SaleOrderForPortal()
        {
        }

        /// <summary>The queries over the orders of the BP.</summary>
        public SaleOrderForPortal(Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> p0)
        {
            bp = p0;
        }

        private readonly Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> bp;

        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnOut(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnOutOnlyHeader(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            throw new NotImplementedException();
        }

        public int GetSaleOrderUnOutCountDetail()
        {
            throw new NotImplementedException();
        }

        public int GetSaleOrderUnOutCountHeader()
        {
            throw new NotImplementedException();
        }

        public int GetSaleOrderUnDeliveryCountDetail()
        {
            throw new NotImplementedException();
        }

        public int GetSaleOrderUnDeliveryCountHeader()
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnDelivery(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnDeliveryOnlyHeader(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            throw new NotImplementedException();
        }
    }
}
