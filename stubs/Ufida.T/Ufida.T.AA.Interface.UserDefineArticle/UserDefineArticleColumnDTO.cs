// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.UserDefineArticleColumnDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleColumnDTO
    {
        public bool IsDisplayInSet { get; set; }
        public dynamic FieldType { get; set; }
        public string Title { get; set; }
        public dynamic ID { get; set; }
        public string Name { get; set; }
        public dynamic ArticleDictId { get; set; }
    }
}
