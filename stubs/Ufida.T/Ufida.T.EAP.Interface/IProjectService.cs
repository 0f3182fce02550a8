// Stand-in for Ufida.T.EAP.Interface.IProjectService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IProjectService
    {
        dynamic FindById(object idProject);

        void AutoGenProject(int p0, object p1, object p2, object p3, string id);
    }
}
