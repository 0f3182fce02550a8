// Stand-in for Ufida.T.MP.BE.IDistributeSubstitutesGenerator, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.BE
{
    public interface IDistributeSubstitutesGenerator
    {
        bool DistributeSubstitutes();
    }
}
