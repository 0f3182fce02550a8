// Stand-in for Ufida.T.MP.DTO.CommonDAO, which no part holds: the multi-into-production run's work tables, the same
// tables as the planning runs' (MrpPraDistibuteDAO), by user and voucher type code.
namespace Ufida.T.MP.DTO
{
    public class CommonDAO : Ufida.T.MP.BP.MRP.DAO.MrpPraDistibuteDAO
    {
    }
}
