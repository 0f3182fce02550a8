// Stand-in for Ufida.T.EAP.DataStruct.Context.ImageUploadHelper, which no part holds: written from its callers.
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
    }
}
