/*
 * Reads and updates MRP step messages by passing each call straight to the one MrpPraDistibuteDAO
 * that each StepMessageBP instance creates with a null argument.
 */
using Ufida.T.MP.BE;
using Ufida.T.MP.DAO.Base;
using Ufida.T.MP.DTO;
using System.Collections.Generic;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.DTO.Persister;
using Ufida.T.EAP.DataStruct;


namespace Ufida.T.MP.BP
{
    public class StepMessageBP
    {
        MRP.DAO.MrpPraDistibuteDAO dao = new MRP.DAO.MrpPraDistibuteDAO(null);
        public List<StepMessageDTO> QuerySteps(bool isMrp)
        {
            return dao.QuerySteps(isMrp);
        }

        public void UpdateStepMessage(StepMessageDTO message)
        {
            dao.UpdateStepMessage(message);
        }
    }
}
