// Stand-in for Ufida.T.EAP.ServerUtility.IServerUtility, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.ServerUtility
{
    public interface IServerUtility
    {
        List<System.IO.DirectoryInfo> GetDirectoryInfoList(string strCurPath);

        object GetAllLogicDrivers();

        IList<System.IO.FileInfo> GetZipFileInfos(string path);
    }
}
