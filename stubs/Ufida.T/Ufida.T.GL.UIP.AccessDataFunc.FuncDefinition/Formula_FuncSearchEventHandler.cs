// Stand-in for Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition.Formula_FuncSearchEventHandler, which no part holds: written from its callers.

namespace Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition
{
    public delegate string[] Formula_FuncSearchEventHandler(string nameOrTitile);
}
