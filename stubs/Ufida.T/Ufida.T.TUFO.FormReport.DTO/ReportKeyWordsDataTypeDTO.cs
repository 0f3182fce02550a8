// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataTypeDTO, which no part holds: written from its callers.

namespace Ufida.T.TUFO.FormReport.DTO
{
    public enum ReportKeyWordsDataTypeDTO
    {
        CellName,
        Printer,
        PublicKey,
        PersonalKey,
        Int,
        String,
        queryCreate,
        Report,
        KeyWords,
        Fast,
        Alter,
        SYSTEM
    }
}
