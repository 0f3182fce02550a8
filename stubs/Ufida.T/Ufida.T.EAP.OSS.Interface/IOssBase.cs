// Stand-in for Ufida.T.EAP.OSS.Interface.IOssBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.OSS.Interface
{
    public interface IOssBase
    {
        Ufida.T.EAP.DataStruct.Context.OssUploadParam GetOssUploadParams(bool p0);

        string MoveFileFromTmp(string fileNameFull, string modulecode, string bizcode, string resType, string fileName);

        string MoveFileFromTmp(string fileName, string fileNameGuid);

        dynamic GetObjByUri(object uploadPath);
    }
}
