// Stand-in for Ufida.T.EAP.Aop.SMSettings, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class SMSettings
    {
        public string ChannelName { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        public string PhoneNumber { get; set; }
        public string CompanyId { get; set; }
        public string EnterpriseId { get; set; }
        public int AccType { get; set; }
        public int ServiceType { get; set; }
        public string ExtCode { get; set; }
        public string Name { get; set; }
        public string ErrorCode { get; set; }
    }
}
