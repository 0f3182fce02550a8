// Stand-in for Ufida.T.EAP.SystemObject.VoucherStyle, which no part holds: the bits of VoucherInfo.VoucherStyle that the
// pages test (UserDefineItems tests the voucher bit as 2).
namespace Ufida.T.EAP.SystemObject
{
    public static class VoucherStyle
    {
        public const int Voucher = 2;
    }
}
