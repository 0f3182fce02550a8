// Stand-in for the general ledger's registry of data-access functions (IFuncDefinitionService), which no part holds: the
// definitions that the product ships and registers aren't here, so it holds none; the lookups search what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.GL.UIP.AccessDataFunc.FuncDefinition;

namespace Ufida.T.GL.Interface.AccessDataFunc
{
    public class FuncDefinitionService : IFuncDefinitionService
    {
        private static readonly List<FuncDefinitionDTO> definitions = new List<FuncDefinitionDTO>();

        public List<FuncDefinitionDTO> FindList()
        {
            lock (definitions)
            {
                return definitions.ToList();
            }
        }

        /// <summary>The definitions of the code.</summary>
        public List<FuncDefinitionDTO> FindByCode(string fromMenu)
        {
            return FindList().Where(d => string.Equals((string)d.Code, fromMenu, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>The definitions whose name or description holds the text.</summary>
        public List<FuncDefinitionDTO> FindByNameOrTitle(string nameOrTitile)
        {
            string text = nameOrTitile ?? string.Empty;
            return FindList().Where(d => ((string)d.Name ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || ((string)d.Description ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }
}
