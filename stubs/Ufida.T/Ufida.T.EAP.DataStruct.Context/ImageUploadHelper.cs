// Stand-in for Ufida.T.EAP.DataStruct.Context.ImageUploadHelper, which no part holds: written from its callers (saves an uploaded image under the application).
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ImageUploadHelper
    {
        public string OFileName { get; set; }
        public int Size { get; set; }

        public void UpLoadIMG(System.Web.HttpPostedFile file)
        {
            throw new NotImplementedException();
        }

        /// <summary>The folder that the image is saved in: an application path ("~/...", "./..."), or a folder under the application.</summary>
        public string Path { get; set; }

        /// <summary>The format (extension) that the image is saved as; the uploaded file's own where none is set.</summary>
        public string SaveFormat { get; set; }

        /// <summary>What the last upload came to, in the words that the pages compare.</summary>
        public string MSG { get; set; }

        /// <summary>Saves the uploaded image as OFileName in Path, where it is no larger than Size bytes and is an image (else MSG says why);
        /// Size is then the image's size.</summary>
        public bool UpLoadIMG(Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload upload)
        {
            byte[] content = upload.FileBytes;
            if (content == null || content.Length == 0 || (Size > 0 && content.Length > Size))
            {
                MSG = "指定的文件大小不符合要求!";
                return false;
            }
            try
            {
                using (System.Drawing.Image.FromStream(new System.IO.MemoryStream(content)))
                {
                }
            }
            catch (ArgumentException e)
            {
                MSG = e.Message;
                return false;
            }
            string folder = Path ?? string.Empty;
            folder = System.Web.HttpContext.Current.Server.MapPath(folder.StartsWith("~") ? folder : "~/" + folder.TrimStart('.', '/'));
            string extension = string.IsNullOrEmpty(SaveFormat) ? System.IO.Path.GetExtension(upload.FileName ?? string.Empty).TrimStart('.') : SaveFormat;
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, OFileName + (extension.Length == 0 ? string.Empty : "." + extension)), content);
            Size = content.Length;
            MSG = "图片上传成功!";
            return true;
        }
    }
}
