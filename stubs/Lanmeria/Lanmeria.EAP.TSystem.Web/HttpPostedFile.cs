// Stand-in for Lanmeria.EAP.TSystem.Web.HttpPostedFile, the platform's posted file (System.Web's is sealed): a file
// that a request sent, by its name, content type and stream.
namespace Lanmeria.EAP.TSystem.Web
{
    public class HttpPostedFile
    {
        public HttpPostedFile()
        {
        }

        public HttpPostedFile(string fileName, string contentType, System.IO.Stream inputStream)
        {
            FileName = fileName;
            ContentType = contentType;
            InputStream = inputStream;
        }

        public string FileName { get; set; }
        public string ContentType { get; set; }
        public System.IO.Stream InputStream { get; set; }

        public int ContentLength
        {
            get { return InputStream == null ? 0 : (int)InputStream.Length; }
        }

        public void SaveAs(string filename)
        {
            using (var file = System.IO.File.Create(filename))
            {
                InputStream.CopyTo(file);
            }
        }
    }
}
