// Stand-in for Lanmeria.EAP.RWS.UIP.Models, which no part holds: written from its callers.

namespace Lanmeria.EAP.RWS.UIP
{
    public class Models
    {
    }
}
