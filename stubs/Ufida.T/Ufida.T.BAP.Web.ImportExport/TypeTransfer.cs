// Stand-in for Ufida.T.BAP.Web.ImportExport.TypeTransfer: the import/export kind that a disposal type number names.
using System;

namespace Ufida.T.BAP.Web.ImportExport
{
    public static class TypeTransfer
    {
        public static VoucherType GetTypebyNum(int num)
        {
            if (!Enum.IsDefined(typeof(VoucherType), num))
            {
                throw new ArgumentOutOfRangeException("num", num, "No import/export kind has this number.");
            }
            return (VoucherType)num;
        }
    }
}
