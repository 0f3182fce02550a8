// Stand-in for Ufida.T.SA.DTO.SCMCheckInventory, which no part holds: the checks of a voucher line's inventory,
// written from its callers (006's checks).
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckInventory
    {
        private readonly Ufida.T.EAP.Domains.DTO line;
        private readonly string field;

        public SCMCheckInventory()
        {
        }

        public SCMCheckInventory(object deliveryDetailDTO, string idVoucherType, string p2)
        {
            line = (Ufida.T.EAP.Domains.DTO)deliveryDetailDTO;
            field = p2;
        }

        /// <summary>Refuses a line without its inventory (or with a code that no inventory has) and a disabled one.</summary>
        public IList<System.Exception> CheckInventory()
        {
            var refusals = new List<Exception>();
            foreach (Exception refusal in new Exception[] { SCMCheckPub.Empty(line, field, true), SCMCheckPub.Disabled(line, field) })
            {
                if (refusal != null)
                {
                    refusals.Add(refusal);
                }
            }
            return refusals;
        }
    }
}
