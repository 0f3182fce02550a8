// Stand-in for Ufida.T.BAP.Utilits.ContentTypeNames, which no part holds: a file's content (MIME) type by its name,
// handed on to System.Web's mapping.

namespace Ufida.T.BAP.Utilits
{
    public static class ContentTypeNames
    {
        public static string GetContentType(string fileName)
        {
            return System.Web.MimeMapping.GetMimeMapping(fileName ?? string.Empty);
        }
    }
}
