// Stand-in for Ufida.T.GL.Interface.AccessDataFunc.IFuncDefinitionService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.GL.Interface.AccessDataFunc
{
    public interface IFuncDefinitionService
    {
        List<Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition.FuncDefinitionDTO> FindByCode(string fromMenu);

        List<Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition.FuncDefinitionDTO> FindByNameOrTitle(string nameOrTitile);

        List<Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition.FuncDefinitionDTO> FindList();
    }
}
