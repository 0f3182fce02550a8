// Stand-in for the inspection project archive's service (IInspectProjectService), which no part holds: the projects are
// the rows of AA_InspectProject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.AA.Interface
{
    public class InspectProjectService : IInspectProjectService
    {
        /// <summary>The inspection project of the ID, or null where there is none.</summary>
        public Ufida.T.AA.DTO.InspectProjectDTO FindById(string idInspectProject)
        {
            long id;
            if (!long.TryParse(idInspectProject, out id))
            {
                return null;
            }
            IList found = Find("id = @id", new Dictionary<string, object> { { "@id", id } });
            return found.Count == 0 ? null : (Ufida.T.AA.DTO.InspectProjectDTO)found[0];
        }

        /// <summary>The inspection projects that meet the condition on the archive's columns (a project holds no lower
        /// level here, so the level changes nothing), in code order.</summary>
        public IList FindListWithLevel(string p0, string exp, int p2)
        {
            return Find(string.IsNullOrWhiteSpace(exp) ? "1=1" : exp, null);
        }

        private static IList Find(string condition, Dictionary<string, object> parameters)
        {
            var list = new List<Ufida.T.AA.DTO.InspectProjectDTO>();
            foreach (DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name from AA_InspectProject where " + condition + " order by code", parameters).DataTable.Rows)
            {
                list.Add(new Ufida.T.AA.DTO.InspectProjectDTO { ID = Convert.ToString(row["id"]), Code = Convert.ToString(row["code"]), Name = Convert.ToString(row["name"]) });
            }
            return list;
        }
    }
}
