// Stand-in for Ufida.T.EAP.Aop.PrintType, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum PrintType
    {
        Report,
        Document,
        Voucher,
        FormReport,
        Custom
    }
}
