// Stand-in for the platform's implementation of IUserDefineArticleService: an archive's record by its DTO's name and id, as
// a DTO of its fields. The archives read here are the marketing organisations (MarketingOrganService) and the user-defined
// archives (their records in AA_UserDefineArticleRecord, as their import writes them); another one is refused.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleService : IUserDefineArticleService
    {
        /// <summary>The record of the archive (p0, a DTO's name) of the id, its properties (a user-defined archive's code,
        /// name and own columns) as fields; null where none has the id.</summary>
        public Ufida.T.EAP.Domains.DTO GetInstanceById(string p0, string idMarketingOrgan)
        {
            var article = new UserDefineArticleDictService().GetInstanceByName(p0) as Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO;
            if (article != null)
            {
                return Record(article, idMarketingOrgan);
            }
            if (!string.Equals(p0, "MarketingOrganDTO", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("No archive " + p0 + " is kept.");
            }
            Ufida.T.AA.DTO.MarketingOrganDTO organ = Ufida.T.EAP.Aop.ServiceFactory.getService<IMarketingOrganService>().FindById(idMarketingOrgan);
            if (organ == null)
            {
                return null;
            }
            var dto = new Ufida.T.EAP.Domains.DTO();
            foreach (System.Reflection.PropertyInfo property in typeof(Ufida.T.AA.DTO.MarketingOrganDTO).GetProperties())
            {
                dto.SetFieldValue(property.Name, property.GetValue(organ, null));
            }
            return dto;
        }

        private static Ufida.T.EAP.Domains.DTO Record(Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO article, string id)
        {
            long key;
            System.Data.DataTable rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, columnvalues from AA_UserDefineArticleRecord where idarticledict = @article and id = @id",
                new Dictionary<string, object> { { "@article", article.ID }, { "@id", long.TryParse(id, out key) ? key : -1 } }).DataTable;
            if (rows.Rows.Count == 0)
            {
                return null;
            }
            var dto = new Ufida.T.EAP.Domains.DTO { ID = rows.Rows[0]["id"], Code = rows.Rows[0]["code"], Name = rows.Rows[0]["name"] };
            foreach (var column in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(Convert.ToString(rows.Rows[0]["columnvalues"])) ?? new Dictionary<string, object>())
            {
                dto.SetFieldValue(column.Key, column.Value);
            }
            return dto;
        }
    }
}
