// Stand-in for Ufida.T.SA.DTO.SelectedFieldHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SelectedFieldHelper
    {
        /// <summary>The fields of the sales vouchers that each read selects.</summary>
        public static class SA
        {
            /// <summary>What an invoice's update-back reads of its delivery lines.</summary>
            public const string UpdateBackSaleDeliverySelectedFieldByInvoice = "ID,Quantity,InvoiceQuantity,CounteractQuntity,OrigInvoiceTaxAmount,Idinventory,SaleDelivery.ID";

            /// <summary>What it reads of those lines' source relations.</summary>
            public const string UpdateBackSaleDeliverySelectedFieldByInvoiceSourceRelations = "ID,VoucherId";
        }
    }
}
