// Stand-in for the platform's row-right services (IRowAuthService, IAuthControlService), which no part holds: the rights
// page's calls. No row-right definitions or field rights are set up here, and the DTO dictionary isn't here: a DTO is
// known by its name.
using System;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP_RWS.Control;

namespace Ufida.T.EAP.Privilege.Service
{
    public class RowAuthService : IRowAuthService, IAuthControlService
    {
        /// <summary>The row-right definition of the DTO: none is set up, so null (the page then leaves its tab as it is).</summary>
        public RowAuthDTO FindByName(string dtoName, string productId)
        {
            return null;
        }

        /// <summary>The DTO's dictionary entry: its name is its id.</summary>
        public dynamic GetDTOInfoByName(string name)
        {
            return new Ufida.T.EAP.Domains.DTOInfo { Id = name, Name = name };
        }

        /// <summary>Whether the actor's field rights are controlled: none is set up.</summary>
        public bool IsControlFieldAuth(string userId)
        {
            return false;
        }

        public int GetDataContorlType(string classEntityId, string requestId)
        {
            throw new NotImplementedException();
        }

        public dynamic FindTable(string requestId, string p1)
        {
            throw new NotImplementedException();
        }

        public string GetSubLevelId(string levelId, object department)
        {
            throw new NotImplementedException();
        }

        public dynamic Create(string actorID, string p1, bool isControlFie)
        {
            throw new NotImplementedException();
        }
    }
}
