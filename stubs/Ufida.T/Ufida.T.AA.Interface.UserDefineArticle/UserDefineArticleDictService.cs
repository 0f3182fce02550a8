// Stand-in for the user-defined archives' dictionary service: the archives (dictionaries) are read from the table
// AA_UserDefineArticleDict (db/schema.sql), where a user gives them; none at the start.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO.UserDefineArticle;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleDictService : IUserDefineArticleDictService
    {
        /// <summary>The archives, in the order of their ids.</summary>
        internal static List<UserDefineArticleDictDTO> All()
        {
            DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession()
                .findTable("select id, name, title, menucode, classarticleid from AA_UserDefineArticleDict order by id").DataTable;
            return table.Rows.Cast<DataRow>().Select(r => new UserDefineArticleDictDTO
            {
                ID = Convert.ToInt64(r["id"]),
                Name = Convert.ToString(r["name"]),
                Title = Convert.ToString(r["title"]),
                MenuCode = r["menucode"] == DBNull.Value ? null : Convert.ToString(r["menucode"]),
                ClassArticleId = r["classarticleid"] == DBNull.Value ? null : (object)Convert.ToInt64(r["classarticleid"])
            }).ToList();
        }

        /// <summary>The archive of the name (its DTO's name), or null.</summary>
        public object GetInstanceByName(string closeUrl)
        {
            return All().FirstOrDefault(d => string.Equals(d.Name, closeUrl, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The archive of the id, or null.</summary>
        public object FindById(object classArticleId)
        {
            return All().FirstOrDefault(d => classArticleId != null && d.ID.ToString() == classArticleId.ToString());
        }

        public dynamic FindListForReference()
        {
            return All();
        }
    }
}
