// Stand-in for Ufida.T.EAP.Utils.FileHelper.UploadPosition, where an uploaded file is kept, which no part holds: written from its callers.
namespace Ufida.T.EAP.Utils.FileHelper
{
    public enum UploadPosition
    {
        UserTempUrl
    }
}
