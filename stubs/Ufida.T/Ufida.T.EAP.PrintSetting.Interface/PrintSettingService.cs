// Stand-in for the platform's print settings service (IPrintSetting): the print limit of a voucher, whose password lets a
// user print beyond it. The limits and their passwords are set in the print settings' grid, whose controller isn't here:
// no voucher has a password, so none is accepted.
namespace Ufida.T.EAP.PrintSetting.Interface
{
    public class PrintSettingService : IPrintSetting
    {
        public bool CheckPwdByVoucherInfoName(string voucherName, string resultPwd)
        {
            return false;
        }
    }
}
