// Stand-in for Ufida.T.AA.Interface.UserDefineArticle.OpenAppUser, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class OpenAppUser
    {
        public string userName { get; set; }
    }
}
