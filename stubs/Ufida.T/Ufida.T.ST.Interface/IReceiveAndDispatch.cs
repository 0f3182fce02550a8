// Stand-in for Ufida.T.ST.Interface.IReceiveAndDispatch, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface IReceiveAndDispatch
    {
        dynamic FindDetailById(object idMaterialRdrecordDetail);
    }
}
