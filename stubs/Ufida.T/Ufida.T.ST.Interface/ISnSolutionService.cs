// Stand-in for Ufida.T.ST.Interface.ISnSolutionService, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface ISnSolutionService
    {
        dynamic FindById(object idSnSolution);
    }
}
