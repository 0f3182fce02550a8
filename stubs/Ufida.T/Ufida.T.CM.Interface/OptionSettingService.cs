// Stand-in for the visit management's option setting service (IOptionSetting): the departments (AA_Department, named
// DepartmentDTO in a condition, which is the caller's own, run as given) and the visit flow that each follows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.CM.Interface
{
    public class OptionSettingService : IOptionSetting
    {
        /// <summary>The departments of the condition.</summary>
        public List<DepartmentLevAndClerkDTO> FindDepartmentLevAndClerkList(string sql)
        {
            return DBSessionFactory.getDBSession().findTable("select DepartmentDTO.id from AA_Department DepartmentDTO where " + sql + " order by DepartmentDTO.id")
                .DataTable.Rows.Cast<DataRow>().Select(row => new DepartmentLevAndClerkDTO { ID = row["id"].ToString() }).ToList();
        }

        /// <summary>Sets the visit flow ("Clear": none) of the departments of the ids (quoted, joined by ','): Success the
        /// ones set, Fail the ones not in the archive.</summary>
        public Dictionary<string, object> BatchUpdateVisitFlow(string depIds, string flow)
        {
            long[] ids = (depIds ?? string.Empty).Split(',').Select(id => long.Parse(id.Trim().Trim('\''))).Distinct().ToArray();
            int updated = DBSessionFactory.getDBSession().findTable("update AA_Department set visitflow = @flow where id = any(@ids) returning id",
                new Dictionary<string, object> { { "@flow", flow == "Clear" ? null : flow }, { "@ids", ids } }).Count;
            return new Dictionary<string, object> { { "Success", updated }, { "Fail", ids.Length - updated } };
        }
    }
}
