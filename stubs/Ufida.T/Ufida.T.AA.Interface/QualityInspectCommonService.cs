// Stand-in for the quality inspection's common service (IQualityInspectCommon), which no part holds: an inspection's
// detail lines are the rows of QM_QualityInspect_b, the inspections of its project lines those of QM_QualityInspectProject_b.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public class QualityInspectCommonService : IQualityInspectCommon
    {
        /// <summary>The inspections of the project lines that meet the condition, by line and number.</summary>
        public System.Collections.IList FindInspectProjectDetails(string p0, string exp)
        {
            var list = new List<Ufida.T.AA.DTO.QualityInspectProjectDetailDTO>();
            foreach (System.Data.DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(
                "select id, idQualityInspectProjectDTO, SequenceNumber, InspectResult from QM_QualityInspectProject_b where "
                + (string.IsNullOrWhiteSpace(exp) ? "1=1" : exp) + " order by idQualityInspectProjectDTO, SequenceNumber").Rows)
            {
                list.Add(new Ufida.T.AA.DTO.QualityInspectProjectDetailDTO
                {
                    ID = row["id"],
                    IdQualityInspectProjectDTO = row["idQualityInspectProjectDTO"],
                    SequenceNumber = row["SequenceNumber"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["SequenceNumber"]),
                    InspectResult = row["InspectResult"] as string
                });
            }
            return list;
        }

        /// <summary>The inspection's detail line of the ID, or null where there is none.</summary>
        public dynamic FindDetailByID(string id)
        {
            long value;
            if (!long.TryParse(id, out value))
            {
                return null;
            }
            var rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, idQualityInspectDTO, InspectDetailCount from QM_QualityInspect_b where id = @id",
                new Dictionary<string, object> { { "@id", value } }).DataTable.Rows;
            if (rows.Count == 0)
            {
                return null;
            }
            return new Ufida.T.QM.DTO.QualityInspectDetailDTO
            {
                ID = rows[0]["id"],
                IdQualityInspectDTO = rows[0]["idQualityInspectDTO"] == DBNull.Value ? null : rows[0]["idQualityInspectDTO"],
                InspectDetailCount = rows[0]["InspectDetailCount"] == DBNull.Value ? (int?)null : Convert.ToInt32(rows[0]["InspectDetailCount"]),
            };
        }
    }
}
