// Stand-in for Ufida.T.EAP.Print.DTO.PrintTemplateDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.DTO
{
    public class PrintTemplateDTO
    {
        public string ID { get; set; }
        public bool IsBackup { get; set; }
        public bool IsDefault { get; set; }
        public bool IsSelect { get; set; }
        public int Target { get; set; }
        public string Title { get; set; }
        public int TemplateType { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string Describe { get; set; }
        public object Ts { get; set; }
    }
}
