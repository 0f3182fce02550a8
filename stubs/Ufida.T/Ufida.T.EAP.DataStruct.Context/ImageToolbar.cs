// Stand-in for Ufida.T.EAP.DataStruct.Context.ImageToolbar, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ImageToolbar
    {
        public ImageToolbar()
        {
        }

        public ImageToolbar(Ufida.T.BAP.Web.ClientComponent.PageClientComponentContainer p0)
        {
            throw new NotImplementedException();
        }

        public string ClickEvent { get; set; }
        public string ImageUrl { get; set; }
        public string RenderTo { get; set; }
        public List<dynamic> Items { get; set; }

        public void Render()
        {
            throw new NotImplementedException();
        }
    }
}
