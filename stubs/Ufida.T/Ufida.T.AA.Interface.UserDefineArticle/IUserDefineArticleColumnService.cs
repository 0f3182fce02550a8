// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleColumnService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public interface IUserDefineArticleColumnService
    {
        List<UserDefineArticleColumnDTO> FindListForReference(string dtoName);
    }
}
