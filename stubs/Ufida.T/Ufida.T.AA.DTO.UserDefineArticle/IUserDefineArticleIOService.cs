// Stand-in for Ufida.T.AA.DTO.UserDefineArticle.IUserDefineArticleIOService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO.UserDefineArticle
{
    public interface IUserDefineArticleIOService
    {
        Ufida.T.EAP.SystemObject.TongGrid.TableInfo GetArticleTableInfo(string name);

        System.Collections.Generic.IList<Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO> GetNewArticleDict();
    }
}
