// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleDictService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public interface IUserDefineArticleDictService
    {
        object GetInstanceByName(string closeUrl);

        object FindById(object classArticleId);

        dynamic FindListForReference();
    }
}
