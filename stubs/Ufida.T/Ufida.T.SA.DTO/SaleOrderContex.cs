// Stand-in for Ufida.T.SA.DTO.SaleOrderContex, which no part holds: the base of a sale order's states that order
// sharing shows, as 006's SaleDeliveryContex is for deliveries (the template's sections; titles by section name).
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderContex
    {
        protected IList<string> templateInfo;

        public IList<string> TemplateInfo
        {
            set { templateInfo = value; }
        }

        public Dictionary<string, string> DicShowTilte
        {
            set { dicShowTilte = value; }
        }

        protected Dictionary<string, string> dicShowTilte = new Dictionary<string, string>();

        /// <summary>The title keyed by the class name without "SaleOrder" (SaleOrderInvoiceInfo: "InvoiceInfo").</summary>
        protected string ShowTitle
        {
            get
            {
                string key = GetType().Name.Replace("SaleOrder", "");
                return dicShowTilte.ContainsKey(key) ? dicShowTilte[key] : string.Empty;
            }
        }
    }
}
