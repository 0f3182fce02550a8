// Stand-in for Ufida.T.EAP.Privilege.DTO.ArchivesDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.DTO
{
    public class ArchivesDTO
    {
        public bool IsSelected { get; set; }
        public string RowId { get; set; }
        public bool IsUserGroup { get; set; }
        public string UserId { get; set; }
        public string AuthObjectId { get; set; }
        public string ClassType { get; set; }
        public string Tag { get; set; }
        public int ConditionDetailsRelation { get; set; }
        public short IsControlVoucher { get; set; }
        public short IsControlDoc { get; set; }
        public short IsControlAuditVoucher { get; set; }
        public short IsControlAuditDoc { get; set; }
        public string WareHouseRight { get; set; }
    }
}
