// Stand-in for Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO.UserDefineArticle
{
    public class UserDefineArticleDictDTO
    {
        public string Name { get; set; }
        public dynamic ClassArticleId { get; set; }
        public string MenuCode { get; set; }

        public dynamic ID { get; set; }
        public dynamic Title { get; set; }
    }
}
