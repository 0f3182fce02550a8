// Stand-in for Ufida.T.BAP.Web.Base.Payload, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.Base
{
    public class Payload
    {
    }
}
