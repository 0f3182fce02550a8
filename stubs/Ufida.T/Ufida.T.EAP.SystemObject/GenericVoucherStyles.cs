// Stand-in for Ufida.T.EAP.SystemObject.GenericVoucherStyles, which no part holds: the style bits of a voucher that the
// pages test. StringExpressionComputeHeader marks a base archive by Base where its sibling ExpressionComputeHeader tests
// VoucherStyle.Voucher (2), so Base is that bit.
namespace Ufida.T.EAP.SystemObject
{
    public enum GenericVoucherStyles
    {
        Base = VoucherStyle.Voucher
    }
}
