// Stand-in for Ufida.T.MP.DTO.MrpMutiInputDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MrpMutiInputDTO
    {
        public dynamic Department { get; set; }
        public object Iddepartment { get; set; }
        public dynamic Person { get; set; }
        public object Idperson { get; set; }
        public dynamic Partner { get; set; }
        public object IdPartner { get; set; }
        public dynamic Warehouse { get; set; }
        public object Idwarehouse { get; set; }
        public bool IsNullItem { get; set; }
        public DateTime PreFinishDate { get; set; }
        public DateTime PreStartDate { get; set; }

        public object GetFieldValue(string field)
        {
            throw new NotImplementedException();
        }
    }
}
