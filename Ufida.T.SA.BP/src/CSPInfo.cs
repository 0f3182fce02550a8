/*
 * Process-wide static settings read by CSPFile: the key pair used in signing, AppId for the signed
 * parameters, and IsvId for the upload path and signed orgId.
 */
namespace Ufida.T.SA.BP
{
    public class CSPInfo
    {
        public static string AppKey = "";
        public static string AppSecret = "";
        public static string AppId = "YOUR_APP_ID";
        public static string IsvId = "YOUR_ISV_ID";
    }
}
