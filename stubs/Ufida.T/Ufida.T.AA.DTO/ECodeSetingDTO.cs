// Stand-in for Ufida.T.AA.DTO.ECodeSetingDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class ECodeSetingDTO
    {
        public string CodingType { get; set; }
        public string Prefixion0 { get; set; }
        public string Prefixion1 { get; set; }
        public string Prefixion2 { get; set; }
        public string Prefixion3 { get; set; }
        public string Prefixion4 { get; set; }
        public string Prefixion5 { get; set; }
        public string Prefixion6 { get; set; }
        public string Prefixion7 { get; set; }
        public string Prefixion8 { get; set; }
        public string Prefixion9 { get; set; }
        public string Prefixion10 { get; set; }
        public string Prefixion11 { get; set; }
        public string Length0 { get; set; }
        public string Length1 { get; set; }
        public string Length2 { get; set; }
        public string Length3 { get; set; }
        public string Length4 { get; set; }
        public string Length5 { get; set; }
        public string Length6 { get; set; }
        public string Length7 { get; set; }
        public string Length8 { get; set; }
        public string Length9 { get; set; }
        public string Length10 { get; set; }
        public string Length11 { get; set; }
        public string InterceptMode { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public bool IsGetInvCode { get; set; }
    }
}
