// Stand-in for Ufida.T.SA.DTO.SCMCheckProject, which no part holds: the checks of a voucher line's project field,
// written from SACheckBase.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckProject
    {
        private readonly Ufida.T.EAP.Domains.DTO line;
        private readonly string field;

        public SCMCheckProject()
        {
        }

        public SCMCheckProject(object item, string idVoucherType, string p2)
        {
            line = (Ufida.T.EAP.Domains.DTO)item;
            field = p2;
        }

        /// <summary>Refuses a project whose code no project has (a line may have none).</summary>
        public Ufida.T.EAP.ErrorInfo.BusinessException CheckIsnullOrEmpty()
        {
            return SCMCheckPub.Empty(line, field, false);
        }

        /// <summary>Refuses a disabled project.</summary>
        public System.Exception CheckDisable()
        {
            return SCMCheckPub.Disabled(line, field);
        }
    }
}
