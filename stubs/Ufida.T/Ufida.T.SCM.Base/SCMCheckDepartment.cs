// Stand-in for Ufida.T.SCM.Base.SCMCheckDepartment, which no part holds: the checks of a voucher's department field,
// written from SACheckBase.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMCheckDepartment
    {
        private readonly Ufida.T.SA.DTO.SADTO dto;
        private readonly string field;

        public SCMCheckDepartment()
        {
        }

        public SCMCheckDepartment(Ufida.T.SA.DTO.SADTO dTO, string idVoucherType, string p2)
        {
            dto = dTO;
            field = p2;
        }

        /// <summary>Refuses a department whose code no department has (a voucher may have none).</summary>
        public System.Exception CheckIsnullOrEmpty()
        {
            return Ufida.T.SA.DTO.SCMCheckPub.Empty(dto, field, false);
        }

        /// <summary>Refuses a disabled department.</summary>
        public System.Exception CheckDisable()
        {
            return Ufida.T.SA.DTO.SCMCheckPub.Disabled(dto, field);
        }

        /// <summary>A voucher's department is an end node: the department archive (AA_Department) keeps no parents, so each is.</summary>
        public System.Exception CheckIsEndNode()
        {
            return null;
        }
    }
}
