// Stand-in for Ufida.T.SM.CommonInterface.IServerUtility, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.CommonInterface
{
    public interface IServerUtility
    {
        List<System.IO.DirectoryInfo> GetDirectoryInfoList(string strCurPath);
    }
}
