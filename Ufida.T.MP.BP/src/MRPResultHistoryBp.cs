/*
 * Reads MRP result history rows for substitute materials linked to one or more MRP suggestions and
 * returns them as UFTable results. Both GetSubstituteResultsBySuggestionID overloads build the
 * same grouped SQL and differ only in the suggestion filter. Each passes the SQL to FindTreeTable,
 * which runs it on a session from DBSessionFactory. Invalid input returns null without touching
 * the database, so callers must handle a null table as well as an empty one.
 */
using System;
using System.Linq;
using Ufida.T.BAP.BusinessApplication.BusinessMeasureData;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.DAO.Base;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Dal;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// <see cref="MRPResultBp"/> MRP结果
    /// </summary>
    public class MRPResultHistoryBp : BusinessVoucherBpBase<MRPResultHistoryBe, MRPResultHistoryDTO>
    {
        /// <summary>
        /// Runs the given SQL text unchanged on a session from DBSessionFactory and returns the
        /// resulting table.
        /// </summary>
        public UFTable FindTreeTable(string sql)
        {
            IDBSession session = DBSessionFactory.getDBSession();
            return session.findTable(sql);
        }

        public UFTable GetSubstituteResultsBySuggestionID(int suggId)
        {
            // History rows reach a suggestion through MP_MIP_MutiSourceReation on the real parent
            // result id, using IdResultRealParentNoVirtual when it is not null. The WHERE on
            // suggRelation drops rows with no matching relation, and rows whose substituteProperty
            // is zero or null are excluded. The remaining rows collapse to one row per BOM child,
            // substitute pair and priority: quantities are summed and other columns take MAX. For
            // example, two rows in one group with substituteQuantity 3 and 5 yield one row with 8.
            string sql = $@"SELECT
	MAX(Result.id) id, MAX(Result.idMainResult) idMainResult, Result.idSubstituteDTO, Result.idSubstituteItemDTO,
	MAX(Result.idbomchild) idbomchild, MAX(Result.substituteProperty) substituteProperty,
	MAX(Result.subPriority) subPriority,
	--MAX(ISNULL(Result.IdResultRealParentNoVirtual,Result.IdResultRealParent)) IdResultRealParent,
	MAX(Result.idinventory) idinventory, MAX(Result.freeItem0) freeItem0, MAX(Result.freeItem1) freeItem1,
	MAX(Result.freeItem2) freeItem2, MAX(Result.freeItem3) freeItem3, MAX(Result.freeItem4) freeItem4,
	MAX(Result.freeItem5) freeItem5, MAX(Result.freeItem6) freeItem6, MAX(Result.freeItem7) freeItem7,
	MAX(Result.freeItem8) freeItem8, MAX(Result.freeItem9) freeItem9,
    MAX(Result.idunit) idunit,MAX(Result.idunit2) idunit2,MAX(Result.unitExchangeRate) unitExchangeRate,
	MAX(Result.subMainItemQuantity) subMainItemQuantity,MAX(Result.subSubItemQuantity) subSubItemQuantity,
    MAX(Result.substituteRate) substituteRate,
    SUM(Result.substituteQuantity) substituteQuantity,
    SUM(Result.subMainSubstituteQuantity) subMainSubstituteQuantity,
	SUM(Result.distributeRequiredQuantity) distributeRequiredQuantity
FROM dbo.MP_Mip_Result_History Result
	 LEFT JOIN MP_MIP_MutiSourceReation suggRelation 
		ON suggRelation.resultId = ISNULL(Result.IdResultRealParentNoVirtual,Result.IdResultRealParent)
WHERE suggRelation.IdMrpSuggestion = {suggId.ToString()} --计划id
	  AND ISNULL(Result.substituteProperty, 0) <> 0 --仅查有替代关系
GROUP BY Result.idbomchild, Result.idSubstituteDTO, Result.idSubstituteItemDTO, Result.subPriority
ORDER BY Result.idbomchild, Result.idSubstituteDTO DESC, Result.idSubstituteItemDTO, Result.subPriority ;";
            // Ids of zero or below return null without running the query.
            if (suggId > 0)
            {
                return FindTreeTable(sql);
            }
            else
            {
                return null;
            }
        }
        public UFTable GetSubstituteResultsBySuggestionID(string suggIds)
        {
            long parsedId;
            // Each comma-separated entry is trimmed and kept only if it parses as a long. For
            // example, " 12, x,7" becomes "12,7", and null input becomes an empty string.
            string safeIds = string.Join(",", (suggIds ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out parsedId)));
            // Same query as the single-id overload, but it matches any id in safeIds.
            string sql = $@"SELECT
	MAX(Result.id) id, MAX(Result.idMainResult) idMainResult, Result.idSubstituteDTO, Result.idSubstituteItemDTO,
	MAX(Result.idbomchild) idbomchild, MAX(Result.substituteProperty) substituteProperty,
	MAX(Result.subPriority) subPriority,
	--MAX(ISNULL(Result.IdResultRealParentNoVirtual,Result.IdResultRealParent)) IdResultRealParent,
	MAX(Result.idinventory) idinventory, MAX(Result.freeItem0) freeItem0, MAX(Result.freeItem1) freeItem1,
	MAX(Result.freeItem2) freeItem2, MAX(Result.freeItem3) freeItem3, MAX(Result.freeItem4) freeItem4,
	MAX(Result.freeItem5) freeItem5, MAX(Result.freeItem6) freeItem6, MAX(Result.freeItem7) freeItem7,
	MAX(Result.freeItem8) freeItem8, MAX(Result.freeItem9) freeItem9,
    MAX(Result.idunit) idunit,MAX(Result.idunit2) idunit2,MAX(Result.unitExchangeRate) unitExchangeRate,
	MAX(Result.subMainItemQuantity) subMainItemQuantity,MAX(Result.subSubItemQuantity) subSubItemQuantity,
    MAX(Result.substituteRate) substituteRate,
    SUM(Result.substituteQuantity) substituteQuantity,
    SUM(Result.subMainSubstituteQuantity) subMainSubstituteQuantity,
	SUM(Result.distributeRequiredQuantity) distributeRequiredQuantity
FROM dbo.MP_Mip_Result_History Result
	 LEFT JOIN MP_MIP_MutiSourceReation suggRelation 
		ON suggRelation.resultId = ISNULL(Result.IdResultRealParentNoVirtual,Result.IdResultRealParent)
WHERE suggRelation.IdMrpSuggestion in ({safeIds}) --计划id
	  AND ISNULL(Result.substituteProperty, 0) <> 0 --仅查有替代关系
GROUP BY Result.idbomchild, Result.idSubstituteDTO, Result.idSubstituteItemDTO, Result.subPriority
ORDER BY Result.idbomchild, Result.idSubstituteDTO DESC, Result.idSubstituteItemDTO, Result.subPriority ;";
            // If no entry survived the filter, the IN list would be empty, so null is returned
            // without querying.
            if (!string.IsNullOrWhiteSpace(safeIds))
            {
                return FindTreeTable(sql);
            }
            else
            {
                return null;
            }
        }


    }
}
