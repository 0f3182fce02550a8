// Stand-in for Ufida.T.EAP.CommonDTO.Status: the states of an operation log entry.
namespace Ufida.T.EAP.CommonDTO
{
    public enum Status
    {
        FailUploding,
        OperationSuccess,
        Success,
        NoDisplay,
        Succeed,
        OK,
        TRUE,
        info,
        error,
        KeepHit,
        UnAction,
        UOFP_ADDLOG_SUCCESS,
        Information,
        SUCCESS
    }
}
