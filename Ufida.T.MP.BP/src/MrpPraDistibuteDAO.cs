using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The algorithms' data access, under the name the algorithms use; the work is done by
    /// MRP.DAO.MrpPraDistibuteDAO, which StepMessageBP names in full.
    /// </summary>
    public class MrpPraDistibuteDAO : MRP.DAO.MrpPraDistibuteDAO
    {
        public MrpPraDistibuteDAO(object option) : base(option)
        {
        }
    }
}
