// Stand-in for Ufida.T.SA.DTO.HeaderQuartersCollaborateSettingDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class HeaderQuartersCollaborateSettingDTO
    {
        public dynamic MakerUser { get; set; }
        public dynamic AuditorUser { get; set; }
        public Ufida.T.AA.DTO.PersonDTO Clerk { get; set; }
        public dynamic IdClerk { get; set; }
        public dynamic Department { get; set; }
        public object IdDepartment { get; set; }
    }
}
