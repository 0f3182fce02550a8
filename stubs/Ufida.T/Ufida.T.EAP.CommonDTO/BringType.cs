// Stand-in for Ufida.T.EAP.CommonDTO.BringType: the kinds of operation in the operation log.
namespace Ufida.T.EAP.CommonDTO
{
    public enum BringType
    {
        OtherOptype,
        ToMP
    }
}
