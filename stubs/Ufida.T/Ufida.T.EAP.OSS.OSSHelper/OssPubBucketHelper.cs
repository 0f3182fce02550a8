// Stand-in for Ufida.T.EAP.OSS.OSSHelper.OssPubBucketHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.OSS.OSSHelper
{
    public class OssPubBucketHelper
    {
        public OssPubBucketHelper()
        {
        }

        public OssPubBucketHelper(string cloudUserId, string orgId, string p2)
        {
            throw new NotImplementedException();
        }

        public string MoveFileFromTmp(string filename, string imgname)
        {
            throw new NotImplementedException();
        }

        public string MoveFileFromTmp(string fileName, string p1, string p2, string p3, string imgname)
        {
            throw new NotImplementedException();
        }

        public System.IO.Stream GetObjByUri(object filePath)
        {
            throw new NotImplementedException();
        }

        public string PutObject(string fileShortPath, System.IO.Stream byteStrm, bool p2)
        {
            throw new NotImplementedException();
        }
    }
}
