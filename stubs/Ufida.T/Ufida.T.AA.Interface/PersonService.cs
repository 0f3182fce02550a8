// Stand-in for the platform's implementation of Ufida.T.AA.Interface.IPersonService: the account set's persons,
// read from the AA_Person table. Its callers hand a where clause of one column compared with a quoted text
// (e.g. "name='Li'" or "id='12'"); that is read into a parameter, never pasted into the SQL. The print pages'
// condition given with a field list (FindTable(fields, condition)) is SQL of theirs, and runs as given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;

namespace Ufida.T.AA.Interface
{
    public class PersonService : IPersonService
    {
        private static readonly Regex Condition = new Regex(@"^\s*(id|code|name)\s*=\s*'((?:[^']|'')*)'\s*$", RegexOptions.IgnoreCase);

        /// <summary>The persons (id, code, name, iddepartment, disabled) that the condition selects.</summary>
        public UFTable FindTable(string where)
        {
            Match match = Condition.Match(where ?? string.Empty);
            if (!match.Success)
            {
                throw new NotSupportedException("Person condition not understood: " + where);
            }
            string column = match.Groups[1].Value.ToLowerInvariant();
            string value = match.Groups[2].Value.Replace("''", "'");
            object parameter = value;
            if (column == "id")
            {
                long id;
                if (!long.TryParse(value, out id))
                {
                    return new UFTable(DBSessionFactory.getDBSession().findTable("select id, code, name, iddepartment, disabled from AA_Person where false", null).DataTable);
                }
                parameter = id;
            }
            return DBSessionFactory.getDBSession().findTable(
                "select id, code, name, iddepartment, disabled from AA_Person where " + column + " = @v order by id",
                new Dictionary<string, object> { { "@v", parameter } });
        }

        /// <summary>The persons (id, code, name, iddepartment, disabled) of the caller's condition on AA_Person, run as given
        /// (the print pages' "id in (...) order by code").</summary>
        public UFTable FindTable(string p0, string condition)
        {
            return DBSessionFactory.getDBSession().findTable("select id, code, name, iddepartment, disabled from AA_Person PersonDTO where " + condition);
        }

        /// <summary>The persons that the condition selects, as PersonDTOs.</summary>
        public IList FindList(string p0)
        {
            var list = new ArrayList();
            foreach (DataRow row in FindTable(p0).DataTable.Rows)
            {
                list.Add(new PersonDTO
                {
                    ID = row["id"].ToString(),
                    Code = row["code"] as string,
                    Name = row["name"] as string,
                    Iddepartment = row["iddepartment"] == DBNull.Value ? null : row["iddepartment"],
                    Disabled = row["disabled"] != DBNull.Value && Convert.ToInt32(row["disabled"]) != 0,
                });
            }
            return list;
        }

        /// <summary>The person of that id, or null.</summary>
        public PersonDTO FindById(string personId)
        {
            IList list = FindList("id='" + (personId ?? string.Empty).Replace("'", "''") + "'");
            return list.Count == 0 ? null : (PersonDTO)list[0];
        }

        public dynamic FindById(object personId)
        {
            return FindById(personId == null ? null : personId.ToString());
        }
    }
}
