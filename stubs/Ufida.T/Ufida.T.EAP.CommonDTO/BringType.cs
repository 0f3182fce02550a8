// Stand-in for Ufida.T.EAP.CommonDTO.BringType: the kinds of operation in the operation log.
namespace Ufida.T.EAP.CommonDTO
{
    public enum BringType
    {
        OtherOptype,
        ToMP,
        UserOperateLog,
        NoDisplay,
        Import,
        Other,
        PrintSetting,
        Manual,
        Voucher,
        Disposable,
        SYS,
        ADD,
        ByInterface,
        BussinessData,
        BGCommon,
        T_UFO,
        Manage,
        System,
        WinClient,
        Enter,
        Route,
        Both,
        None,
        OpenUI,
        Business,
        UFOP_ADDLOG_EVENT,
        Operation,
        CARDCHARGE
    }
}
