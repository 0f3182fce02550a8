// Stand-in for Ufida.T.EAP.Domains.IDesktopAppItemDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public interface IDesktopAppItemDTO
    {
        dynamic ID { get; set; }
        string Name { get; set; }
        string Url { get; set; }
        string Icon { get; set; }
        dynamic AppType { get; set; }
        dynamic Width { get; set; }
        dynamic Height { get; set; }
        string Description { get; set; }
        string MenuCode { get; set; }
        string LinkUrl { get; set; }
    }
}
