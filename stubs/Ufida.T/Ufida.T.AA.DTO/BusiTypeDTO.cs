// Stand-in for Ufida.T.AA.DTO.BusiTypeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class BusiTypeDTO : Ufida.T.EAP.Domains.DTO
    {
        /// <summary>The DTO's Code, as a string: one value, whether it is read through the business type or through DTO.</summary>
        public new string Code
        {
            get { object code = base.Code; return code == null ? null : code.ToString(); }
            set { base.Code = value; }
        }
    }
}
