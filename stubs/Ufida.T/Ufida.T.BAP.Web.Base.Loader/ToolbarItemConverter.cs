// Stand-in for Ufida.T.BAP.Web.Base.Loader.ToolbarItemConverter, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Base.Loader
{
    public class ToolbarItemConverter
    {
        public string Serialize(List<Ufida.T.EAP.DataStruct.Context.ToolbarItemInfo> toolbarItems1)
        {
            throw new NotImplementedException();
        }

        public string Serialize(List<Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo> recordsetMenus)
        {
            throw new NotImplementedException();
        }
    }
}
