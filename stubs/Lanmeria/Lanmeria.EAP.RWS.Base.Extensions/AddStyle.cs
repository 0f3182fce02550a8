// Stand-in for Lanmeria.EAP.RWS.Base.Extensions.AddStyle, which no part holds: written from its callers.

namespace Lanmeria.EAP.RWS.Base.Extensions
{
    public class AddStyle
    {
    }
}
