// Stand-in for the platform's implementation of IUserDefineArticleService: an archive's record by its DTO's name and id, as
// a DTO of its fields. The archives read here are the marketing organisations (MarketingOrganService); another one is refused.
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleService : IUserDefineArticleService
    {
        /// <summary>The record of the archive (p0, a DTO's name) of the id, its properties as fields; null where none has the id.</summary>
        public Ufida.T.EAP.Domains.DTO GetInstanceById(string p0, string idMarketingOrgan)
        {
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
    }
}
