// Stand-in for Ufida.T.EAP.Utils.FileHelper.TPlusFileHelper (the platform's keeper of uploaded files), which no part holds: written from its callers.
using System;
using System.IO;

namespace Ufida.T.EAP.Utils.FileHelper
{
    public class TPlusFileHelper
    {
        /// <summary>Keeps the uploaded file (an UploadParam) in the signed-in user's temp folder (the web root's
        /// Templates/Temp/{user's ID}) under a name of its own ({new GUID}_{its name}); its full path. The callers read
        /// the file and delete it.</summary>
        public static string Upload(object p0)
        {
            var upload = (UploadParam)p0;
            string folder = Path.Combine(System.Web.HttpContext.Current.Request.MapPath("~"), "Templates", "Temp",
                Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.UserID);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(upload.FileName));
            using (FileStream file = File.Create(path))
            {
                upload.Content.CopyTo(file);
            }
            return path;
        }
    }
}
