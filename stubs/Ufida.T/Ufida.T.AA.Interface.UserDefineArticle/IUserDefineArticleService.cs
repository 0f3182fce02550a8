// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public interface IUserDefineArticleService
    {
        Ufida.T.EAP.Domains.DTO GetInstanceById(string p0, string idMarketingOrgan);
    }
}
