// Stand-in for Ufida.T.EAP.WebController.EnumEditState, the edit state of a voucher page (VoucherHelper.EditState), which no part holds.
namespace Ufida.T.EAP.WebController
{
    public enum EnumEditState
    {
        New,
        VsNew
    }
}
