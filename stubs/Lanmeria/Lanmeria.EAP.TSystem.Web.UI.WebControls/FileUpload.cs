// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload: System.Web's FileUpload, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class FileUpload : System.Web.UI.WebControls.FileUpload
    {
        private string fileName;
        private Lanmeria.EAP.TSystem.Web.HttpPostedFile postedFile;

        /// <summary>The posted file's name; a page may set it to a file that it took from the request itself.</summary>
        public new string FileName
        {
            get { return fileName ?? base.FileName; }
            set { fileName = value; }
        }

        /// <summary>The file that a page set from the request (the platform's posted file).</summary>
        public new Lanmeria.EAP.TSystem.Web.HttpPostedFile PostedFile
        {
            get
            {
                if (postedFile == null && base.PostedFile != null)
                {
                    postedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(base.PostedFile.FileName, base.PostedFile.ContentType, base.PostedFile.InputStream);
                }
                return postedFile;
            }
            set { postedFile = value; }
        }

        private bool? hasFile;

        /// <summary>Whether a file was posted; a page that took the file from the request itself sets it.</summary>
        public new bool HasFile
        {
            get { return hasFile ?? base.HasFile; }
            set { hasFile = value; }
        }

        /// <summary>Saves the file that a page set from the request (else the posted one), making its folder where there is none
        /// (a path may be written with the platform's backslashes).</summary>
        public new void SaveAs(string filename)
        {
            if (postedFile == null)
            {
                base.SaveAs(filename);
                return;
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename.Replace('\\', System.IO.Path.DirectorySeparatorChar)));
            postedFile.SaveAs(filename);
        }

        private byte[] fileBytes;

        /// <summary>The file's content: as a page set it, else the posted file's.</summary>
        public new byte[] FileBytes
        {
            get
            {
                if (fileBytes == null && postedFile == null)
                {
                    return base.FileBytes;
                }
                if (fileBytes == null)
                {
                    using (var buffer = new System.IO.MemoryStream())
                    {
                        postedFile.InputStream.CopyTo(buffer);
                        fileBytes = buffer.ToArray();
                    }
                }
                return fileBytes;
            }
            set { fileBytes = value; }
        }

        /// <summary>Adds the declarations to the control's style attribute.</summary>
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
