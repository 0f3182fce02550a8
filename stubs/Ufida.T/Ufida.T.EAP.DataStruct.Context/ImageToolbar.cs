// Stand-in for Ufida.T.EAP.DataStruct.Context.ImageToolbar, which no part holds: a client toolbar of image buttons. Its
// Render registers, on its page, a script variable holding the toolbar's settings and its shown items, for the page's
// script to draw into RenderTo (the client component's script itself isn't here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ImageToolbar
    {
        private readonly Ufida.T.BAP.Web.ClientComponent.PageClientComponentContainer container;

        public ImageToolbar()
        {
            Items = new List<dynamic>();
        }

        public ImageToolbar(Ufida.T.BAP.Web.ClientComponent.PageClientComponentContainer container)
            : this()
        {
            this.container = container;
        }

        public string ClickEvent { get; set; }
        public string ImageUrl { get; set; }
        public string RenderTo { get; set; }
        public List<dynamic> Items { get; set; }

        public void Render()
        {
            if (container == null || container.Page == null)
            {
                return;
            }
            var items = Items.OfType<ImageToolbarItem>().Where(i => i.Visible)
                .Select(i => new { text = i.Text, id = i.ID, enabled = i.Enabled }).ToList();
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(new { clickEvent = ClickEvent, imageUrl = ImageUrl, renderTo = RenderTo, items = items });
            container.Page.ClientScript.RegisterStartupScript(GetType(), "ImageToolbar_" + RenderTo,
                "var imageToolbar_" + RenderTo + " = " + json + ";", true);
        }
    }
}
