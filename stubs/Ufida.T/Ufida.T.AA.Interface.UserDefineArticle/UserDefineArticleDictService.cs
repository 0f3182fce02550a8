// Stand-in for the user-defined archives' dictionary service: the archives (dictionaries) kept in memory; none is
// defined until one is added, so the reference lists start empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO.UserDefineArticle;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleDictService : IUserDefineArticleDictService
    {
        private readonly List<UserDefineArticleDictDTO> dicts = new List<UserDefineArticleDictDTO>();

        public object GetInstanceByName(string closeUrl)
        {
            lock (dicts)
            {
                return dicts.FirstOrDefault(d => string.Equals(d.Name, closeUrl, StringComparison.OrdinalIgnoreCase));
            }
        }

        public object FindById(object classArticleId)
        {
            lock (dicts)
            {
                return dicts.FirstOrDefault(d => d.ID != null && classArticleId != null && d.ID.ToString() == classArticleId.ToString());
            }
        }

        public dynamic FindListForReference()
        {
            lock (dicts)
            {
                return new List<UserDefineArticleDictDTO>(dicts);
            }
        }
    }
}
