// Stand-in for Ufida.T.BAP.Web.Base.Loader.ToolbarItemConverter, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Web.Base.Loader
{
    public class ToolbarItemConverter
    {
        /// <summary>The toolbar's items as the JSON array that the client's toolbar script is created from (as the
        /// platform's other converter, Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter, writes it).</summary>
        public string Serialize(List<Ufida.T.EAP.DataStruct.Context.ToolbarItemInfo> toolbarItems1)
        {
            return new Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter().Serialize(toolbarItems1);
        }

        public string Serialize(List<Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo> recordsetMenus)
        {
            return new Ufida.T.EAP.DataStruct.Context.ToolbarItemConverter().Serialize(recordsetMenus);
        }
    }
}
