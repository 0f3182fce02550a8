// Stand-in for Ufida.T.MP.BE.ManufactureOrder, which no part holds: written from its callers.

namespace Ufida.T.MP.BE
{
    public class ManufactureOrder
    {
    }
}
