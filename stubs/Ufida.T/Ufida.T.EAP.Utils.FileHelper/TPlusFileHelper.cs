// Stand-in for Ufida.T.EAP.Utils.FileHelper.TPlusFileHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Utils.FileHelper
{
    public class TPlusFileHelper
    {
        public static string Upload(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
