// Stand-in for the user-defined archives' column service: the columns of each archive kept in memory by the archive's
// DTO name; an archive with no columns offers none.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleColumnService : IUserDefineArticleColumnService
    {
        private readonly Dictionary<string, List<UserDefineArticleColumnDTO>> columns =
            new Dictionary<string, List<UserDefineArticleColumnDTO>>(StringComparer.OrdinalIgnoreCase);

        public List<UserDefineArticleColumnDTO> FindListForReference(string dtoName)
        {
            lock (columns)
            {
                List<UserDefineArticleColumnDTO> list;
                return columns.TryGetValue(dtoName ?? string.Empty, out list) ? new List<UserDefineArticleColumnDTO>(list) : new List<UserDefineArticleColumnDTO>();
            }
        }
    }
}
