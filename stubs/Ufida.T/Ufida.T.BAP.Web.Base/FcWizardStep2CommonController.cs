// Stand-in for Ufida.T.BAP.Web.Base.FcWizardStep2CommonController, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.Base
{
    public class FcWizardStep2CommonController : IController
    {
    }
}
