// Stand-in for Ufida.T.EAP.Interface.IAttachmentService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IAttachmentService
    {
        int GetVchAttCount(string p0, string iD);
    }
}
