// Stand-in for Ufida.T.EAP.Aop.FormulaTypeFlag, which no part holds: written from its callers.

namespace Ufida.T.EAP.Aop
{
    public enum FormulaTypeFlag
    {
        Custmer,
        NonAdjust,
        Erp,
        GetDate,
        KeyWords,
        AssistFormula,
        PageKeyWords,
        Exchange,
        DateFormula,
        KeyWordsFormula,
        MatchFormula,
        TDDDetailFormula
    }
}
