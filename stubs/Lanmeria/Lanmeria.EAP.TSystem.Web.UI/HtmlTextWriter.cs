// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriter: System.Web's writer, taking the platform's tag and style enums.
using System.IO;

namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class HtmlTextWriter : System.Web.UI.HtmlTextWriter
    {
        public HtmlTextWriter(TextWriter writer) : base(writer)
        {
        }

        /// <summary>The writer itself where it is the platform's already; else the platform's writer over it.</summary>
        public static HtmlTextWriter From(System.Web.UI.HtmlTextWriter writer)
        {
            return writer as HtmlTextWriter ?? new HtmlTextWriter(writer);
        }

        public void AddStyleAttribute(HtmlTextWriterStyle key, string value)
        {
            AddStyleAttribute((System.Web.UI.HtmlTextWriterStyle)key, value);
        }

        public void RenderBeginTag(HtmlTextWriterTag tag)
        {
            RenderBeginTag((System.Web.UI.HtmlTextWriterTag)tag);
        }
    }
}
