// Stand-in for Ufida.T.SA.Interface.IProductBuildInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IProductBuildInfo
    {
        string ProductFlag { get; set; }
    }
}
