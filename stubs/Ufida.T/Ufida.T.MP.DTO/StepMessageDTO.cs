// Stand-in for Ufida.T.MP.DTO.StepMessageDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class StepMessageDTO
    {
        public int StatusFlag { get; set; }
        public int IsMRP { get; set; }
        public int Step { get; set; }
        public dynamic MessageTxt { get; set; }
    }
}
