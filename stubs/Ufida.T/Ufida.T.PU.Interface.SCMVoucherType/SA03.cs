// Stand-in for Ufida.T.PU.Interface.SCMVoucherType.SA03, the sale order's voucher type as the files name it there (a namespace, so that the files' unqualified SCMVoucherType stays Ufida.T.SCM.Base's).
namespace Ufida.T.PU.Interface.SCMVoucherType
{
    public static class SA03
    {
        /// <summary>The sale order's voucher type code.</summary>
        public static string Code
        {
            get { return "SA03"; }
        }
    }
}
