// Stand-in for Ufida.T.EAP.DTS.DTO.OperateLogs, which no part holds: written from its callers.

namespace Ufida.T.EAP.DTS.DTO
{
    public class OperateLogs : System.Collections.Generic.List<FailLogDTO>
    {
        public dynamic VoucherName { get; set; }
        public dynamic Title { get; set; }
        public System.DateTime OperateDateTime { get; set; }
        public dynamic SucceedCount { get; set; }
        public int FailCount { get; set; }
    }
}
