// Stand-in for Ufida.T.EAP.ErrorInfo.Formula_VerifyFormulaEventHandler, which no part holds: written from its callers.

namespace Ufida.T.EAP.ErrorInfo
{
    public delegate bool Formula_VerifyFormulaEventHandler(string formula);
}
