// Stand-in for Lanmeria.EAP.WebControls.Remove, which no part holds: written from its callers.

namespace Lanmeria.EAP.WebControls
{
    public class Remove
    {
    }
}
