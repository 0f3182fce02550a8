// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleIOService (user-defined articles in and out), which no part holds: written from its callers (one interface; its callers all import this namespace).
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public interface IUserDefineArticleIOService
    {
        Ufida.T.EAP.SystemObject.TongGrid.TableInfo GetArticleTableInfo(string name);

        System.Collections.Generic.IList<Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO> GetNewArticleDict();

        bool IsUserDefineArticleUsed();
    }
}
