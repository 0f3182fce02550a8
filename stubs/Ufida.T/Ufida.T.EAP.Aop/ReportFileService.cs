// Stand-in for Ufida.T.EAP.Aop.ReportFileService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ReportFileService
    {
        public static void Write(string taskFilePath, string result, string p2)
        {
            throw new NotImplementedException();
        }

        public static bool Exists(string taskFilePath, string p1)
        {
            throw new NotImplementedException();
        }

        public static dynamic Read(string taskFilePath, string p1)
        {
            throw new NotImplementedException();
        }

        public static void Delete(string taskFilePath, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
