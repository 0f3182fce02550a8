// Stand-in for the platform's server utility service: the server's drives, folders and backup (zip) files, read from
// this machine's file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ufida.T.EAP.ServerUtility
{
    public class ServerUtility : IServerUtility
    {
        public List<DirectoryInfo> GetDirectoryInfoList(string strCurPath)
        {
            var folder = new DirectoryInfo(strCurPath);
            return folder.Exists ? folder.GetDirectories().OrderBy(d => d.Name, StringComparer.Ordinal).ToList() : new List<DirectoryInfo>();
        }

        public object GetAllLogicDrivers()
        {
            return DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.Name).ToList();
        }

        public IList<FileInfo> GetZipFileInfos(string path)
        {
            var folder = new DirectoryInfo(path);
            return folder.Exists ? folder.GetFiles("*.zip").OrderBy(f => f.Name, StringComparer.Ordinal).ToList() : new List<FileInfo>();
        }
    }
}
