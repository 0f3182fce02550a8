// Stand-in for Ufida.T.EAP.Aop.Formula_FuncSearchEventHandler_New, which no part holds: the formula guide's search of functions
// by name or title (the page that holds the guide answers it: [0] the list, [1] the definitions' XML).
using System;

namespace Ufida.T.EAP.Aop
{
    public delegate string[] Formula_FuncSearchEventHandler_New(string nameOrTitile);
}
