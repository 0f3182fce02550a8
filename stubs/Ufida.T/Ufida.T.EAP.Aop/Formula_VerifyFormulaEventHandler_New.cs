// Stand-in for Ufida.T.EAP.Aop.Formula_VerifyFormulaEventHandler_New, which no part holds: the formula guide's check of a
// formula (the page that holds the guide answers with the check's message).
using System;

namespace Ufida.T.EAP.Aop
{
    public delegate string Formula_VerifyFormulaEventHandler_New(string formula);
}
