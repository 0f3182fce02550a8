// Stand-in for Ufida.T.AA.DTO.Enum.DateSearchEnum, which no part holds: written from its callers.

namespace Ufida.T.AA.DTO.Enum
{
    public enum DateSearchEnum
    {
        All,
        Premonth,
        Thismonth,
        Thisquarter,
        Custom
    }
}
