// Stand-in for Ufida.T.EAP.Interface.IProcessTeamService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IProcessTeamService
    {
        object FindById(object iD);
    }
}
