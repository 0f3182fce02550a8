// Stand-in for Ufida.T.MP.BP.MRP.DAO.MrpPraDistibuteDAO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.BP.MRP.DAO
{
    public class MrpPraDistibuteDAO
    {
        public MrpPraDistibuteDAO()
        {
        }

        public MrpPraDistibuteDAO(object p0)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.MP.DTO.StepMessageDTO> QuerySteps(bool isMrp)
        {
            throw new NotImplementedException();
        }

        public void UpdateStepMessage(Ufida.T.MP.DTO.StepMessageDTO message)
        {
            throw new NotImplementedException();
        }
    }
}
