// Stand-in for Ufida.T.EAP.Interface.IDraft, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IDraft
    {
        void SaveDraft(object draftDto);
    }
}
