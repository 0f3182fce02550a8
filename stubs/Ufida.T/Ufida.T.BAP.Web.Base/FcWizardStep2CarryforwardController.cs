// Stand-in for Ufida.T.BAP.Web.Base.FcWizardStep2CarryforwardController, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.Base
{
    public class FcWizardStep2CarryforwardController : IController
    {
    }
}
