// Stand-in for Ufida.T.EAP.Aop.Formula_ClickFuncTypeEventHandler_New, which no part holds: the formula guide's choice of a
// function type (the page that holds the guide answers with the type's definitions as XML).
using System;

namespace Ufida.T.EAP.Aop
{
    public delegate string Formula_ClickFuncTypeEventHandler_New(object id);
}
