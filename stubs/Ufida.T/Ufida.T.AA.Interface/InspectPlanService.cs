// Stand-in for the inspection plan archive's service (IInspectPlanService), which no part holds: the plans are the rows
// of AA_InspectPlan.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface
{
    public class InspectPlanService : IInspectPlanService
    {
        /// <summary>The inspection plan of the ID, or null where there is none.</summary>
        public Ufida.T.AA.DTO.InspectPlanDTO FindById(int idInspectPlan)
        {
            var rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select id, code, name from AA_InspectPlan where id = @id",
                new Dictionary<string, object> { { "@id", idInspectPlan } }).DataTable.Rows;
            return rows.Count == 0 ? null : new Ufida.T.AA.DTO.InspectPlanDTO
            {
                ID = Convert.ToInt32(rows[0]["id"]),
                Code = Convert.ToString(rows[0]["code"]),
                Name = Convert.ToString(rows[0]["name"]),
            };
        }
    }
}
