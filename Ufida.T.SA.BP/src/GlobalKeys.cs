/*
 * Key names for the JSON that CSPFile.Sign builds. appKey, authInfo and paramInfo label the outer
 * authorisation object, and the others label fields of the signed parameter set. They are mutable
 * statics, so changing one alters the signature format for every caller.
 */
namespace Ufida.T.SA.BP
{
    public class GlobalKeys
    {
        public static string auAppKey = "appKey";
        public static string auParamInfo = "paramInfo";
        public static string auAuthInfo = "authInfo";
        public static string auAppId = "appId";
        public static string auOrgId = "orgId";
        public static string auUserId = "userId";
        public static string auReferer = "referer";
        public static string auToken = "access_token";
        public static string auDate = "date";
        public static string auURI = "uri";
        public static string auMethod = "method";
        public static string auConvertType = "convertType";
        public static string auConvertHomePage = "convertHomePage";
        public static string auHomePageWeight = "homePageWeight";
        public static string auHomePageHigh = "homePageHigh";
        public static string auWidth = "width";
        public static string auHeight = "height";
        public static string auImageQuality = "imageQuality";
    }
}
