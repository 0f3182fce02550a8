// Stand-in for Ufida.T.AA.UIP.UserDefineArticle.ArticleType, which no part holds: written from its callers. The kind of a
// user-defined archive that an import names (BaseInfo/UserDefineArticle/UDAImportData's importType): a class archive's
// records are imported by the layout of the archive that it classifies.
namespace Ufida.T.AA.UIP.UserDefineArticle
{
    public enum ArticleType
    {
        ClassArticle
    }
}
