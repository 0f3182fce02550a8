// Stand-in for Ufida.T.BAP.Web.Base.IController, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.Base
{
    public interface IController
    {
    }
}
