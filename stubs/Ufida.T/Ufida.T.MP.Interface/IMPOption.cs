// Stand-in for Ufida.T.MP.Interface.IMPOption, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.Interface
{
    public interface IMPOption
    {
        Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetProperty(string p0, string p1);
    }
}
