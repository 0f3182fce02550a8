// Stand-in for Ufida.T.EAP.DataStruct.Context.PbsCheckAccountController, which no part holds: written from its callers.

namespace Ufida.T.EAP.DataStruct.Context
{
    public class PbsCheckAccountController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
