// Stand-in for Ufida.T.SA.DTO.SaleQuotation, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleQuotation
    {
        /// <summary>Fills the quotation's empty references that have an id (a reference of that id), as the sales BPs'
        /// SyncReferenceProperty does.</summary>
        public void SyncReferenceProperties(bool p0, Ufida.T.SA.DTO.SaleQuotationDTO saleQuotationDTO, Ufida.T.SA.DTO.SaleQuotationDTO p2)
        {
            var references = new Dictionary<string, string>();
            foreach (System.Reflection.PropertyInfo property in typeof(SaleQuotationDTO).GetProperties())
            {
                if (typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(property.PropertyType) && !references.ContainsKey(property.PropertyType.Name + property.Name))
                {
                    references.Add(property.PropertyType.Name + property.Name, property.Name);
                }
            }
            new AbstractSyncReference().SyncReferenceProperty(new List<Ufida.T.EAP.Domains.DTO> { saleQuotationDTO }, references);
        }
    }
}
