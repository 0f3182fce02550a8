// Stand-in for Ufida.T.ST.Interface.IPositionInit, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface IPositionInit
    {
        object FindByDetailID(string detailid);
    }
}
