// Stand-in for Ufida.T.EAP.Utils.FileHelper.UniquePathType, how an uploaded file's path is kept apart, which no part holds: written from its callers.
namespace Ufida.T.EAP.Utils.FileHelper
{
    public enum UniquePathType
    {
        BillCode
    }
}
