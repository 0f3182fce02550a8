// Stand-in for Ufida.T.SCM.DTO.SCMVoucherBaseDTO, which no part holds: written from its callers.
using System;

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.DTO
{
    public class SCMVoucherBaseDTO : Ufida.T.EAP.Domains.DTO
    {
        /// <summary>The voucher's lines: the list that its *Details property holds.</summary>
        public System.Collections.IList GetDetails()
        {
            foreach (var property in GetType().GetProperties())
                if (property.Name.EndsWith("Details") && property.GetIndexParameters().Length == 0 && property.GetValue(this, null) is System.Collections.IList)
                    return (System.Collections.IList)property.GetValue(this, null);
            return new System.Collections.ArrayList();
        }

    }
}
