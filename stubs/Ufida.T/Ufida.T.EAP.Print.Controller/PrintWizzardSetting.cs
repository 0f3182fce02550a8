// Stand-in for Ufida.T.EAP.Print.Controller.PrintWizzardSetting, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Controller
{
    public class PrintWizzardSetting
    {
        public string Describe { get; set; }
        public string VoucherName { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string templateTitle { get; set; }
        public bool isBackup { get; set; }
        public bool isNewPrint { get; set; }
        public Ufida.T.EAP.Aop.PrintType printType { get; set; }
        public int TemplateType { get; set; }
        public int target { get; set; }
        public bool isSelect { get; set; }
    }
}
