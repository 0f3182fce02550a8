// Stand-in for Ufida.T.AA.Interface.IPartnerService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IPartnerService
    {
        dynamic FindById(object idPartner);
    }
}
