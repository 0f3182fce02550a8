// Stand-in for the user-defined archives' column service: each archive's columns, read from the table
// AA_UserDefineArticleColumn (db/schema.sql) by the archive's DTO name; an archive with no columns offers none.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleColumnService : IUserDefineArticleColumnService
    {
        /// <summary>The columns of the archive of the DTO name, in the order of their ids.</summary>
        public List<UserDefineArticleColumnDTO> FindListForReference(string dtoName)
        {
            DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select c.id, c.idarticledict, c.name, c.title, c.fieldtype, c.isdisplayinset from AA_UserDefineArticleColumn c"
                + " join AA_UserDefineArticleDict d on d.id = c.idarticledict where lower(d.name) = lower(@name) order by c.id",
                new Dictionary<string, object> { { "@name", dtoName ?? string.Empty } }).DataTable;
            return table.Rows.Cast<DataRow>().Select(r => new UserDefineArticleColumnDTO
            {
                ID = Convert.ToInt64(r["id"]),
                ArticleDictId = Convert.ToInt64(r["idarticledict"]),
                Name = Convert.ToString(r["name"]),
                Title = Convert.ToString(r["title"]),
                FieldType = Convert.ToString(r["fieldtype"]),
                IsDisplayInSet = r["isdisplayinset"] != DBNull.Value && Convert.ToInt32(r["isdisplayinset"]) != 0
            }).ToList();
        }
    }
}
