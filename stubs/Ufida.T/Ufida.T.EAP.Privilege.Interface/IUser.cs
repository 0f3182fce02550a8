// Stand-in for Ufida.T.EAP.Privilege.Interface.IUser, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IUser
    {
        bool IsLogin { get; set; }
    }
}
