// Stand-in for Ufida.T.EAP.Portal.Interface.ISkin, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Portal.Interface
{
    public interface ISkin
    {
        dynamic GetUserSkin();
    }
}
