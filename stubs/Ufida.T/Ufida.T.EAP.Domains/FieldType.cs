// Stand-in for Ufida.T.EAP.Domains.FieldType, which no part holds: written from its callers.

namespace Ufida.T.EAP.Domains
{
    public enum FieldType
    {
        RECID,
        OLAP_DIM,
        String,
        Int,
        Integer,
        Decimal,
        Number,
        Money,
        DateTime,
        Enum,
        DTO,
        Refer,
        Reference,
        Grid,
        // A user-defined archive column's types (RefCustomFiles).
        tString,
        tDateTime,
        tRefString,
        tRefInt,
        tRefDecimal
    }
}
