// Stand-in for Ufida.T.EAP.Aop.ReverserInfo, which no part holds: the direction in which a Reverser sorts.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ReverserInfo
    {
        public enum Direction
        {
            ASC,
            DESC
        }
    }
}
