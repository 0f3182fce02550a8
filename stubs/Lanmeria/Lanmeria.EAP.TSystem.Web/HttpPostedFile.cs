// Stand-in for Lanmeria.EAP.TSystem.Web.HttpPostedFile, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web
{
    public class HttpPostedFile
    {
        public HttpPostedFile()
        {
        }

        public HttpPostedFile(string fileName, string p1, System.IO.Stream inputStream)
        {
            throw new NotImplementedException();
        }
    }
}
