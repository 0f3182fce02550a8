// Stand-in for Ufida.T.EAP.Aop.AjaxImageService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class AjaxImageService
    {
        public static System.Drawing.Image GetImageFormPath(string p0)
        {
            throw new NotImplementedException();
        }

        public static System.Drawing.Image GetEmptyImage()
        {
            throw new NotImplementedException();
        }

        public static System.Drawing.Image GetFromBytes(object fileContent)
        {
            throw new NotImplementedException();
        }
    }
}
