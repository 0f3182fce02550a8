// Stand-in for Ufida.T.MP.DTO.StopWatchDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class StopWatchDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Memo { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
