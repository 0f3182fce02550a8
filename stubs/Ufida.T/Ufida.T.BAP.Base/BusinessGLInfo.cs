// Stand-in for the general ledger's part of the platform's account information (BusinessContext.AccountInfo.GlInfo): read from the account option service.
namespace Ufida.T.BAP.Base
{
    public class BusinessGLInfo
    {
        /// <summary>How a deficit of cash, bank or receivable/payable accounts is met: 0 warns and lets the voucher be saved
        /// (the option IsControlCapAndARAPDeficitMode, 0 where it isn't set), else the voucher is refused.</summary>
        public int IsControlCapAndARAPDeficitMode
        {
            get
            {
                object value = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>()
                    .GetAccValue(null, "IsControlCapAndARAPDeficitMode");
                int mode;
                return value != null && int.TryParse(value.ToString(), out mode) ? mode : 0;
            }
        }
    }
}
