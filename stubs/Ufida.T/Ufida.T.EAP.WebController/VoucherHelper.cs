// Stand-in for Ufida.T.EAP.WebController.VoucherHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebController
{
    public class VoucherHelper
    {
        public VoucherHelper()
        {
        }

        public VoucherHelper(object webVoucher1, object p1)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.SystemObject.VoucherInfo Voucher { get; set; }
        public dynamic WebVoucher { get; set; }

        /// <summary>Fills the drop-down grids' column cache (DataCache.DropDownColumnSetCache) from the saved column
        /// sets: nothing here saves one, so the cache keeps what it holds (empty at start).</summary>
        public static void InitDropDownGridColumns()
        {
        }

        public static void Refresh()
        {
            throw new NotImplementedException();
        }

        public void LoadVoucher(string vname)
        {
            throw new NotImplementedException();
        }

        public void LoadVoucher()
        {
            throw new NotImplementedException();
        }

        public object GetDTO()
        {
            throw new NotImplementedException();
        }

        public void SetDTO(object dr)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string strVoucherName, object p1)
        {
            throw new NotImplementedException();
        }

        public static void ResetVoucher(string voucherName)
        {
            throw new NotImplementedException();
        }

        public static void ResetVoucherByUserID(string p0)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string voucherName)
        {
            throw new NotImplementedException();
        }

        public dynamic EditState { get; set; }

        public void LoadVoucher(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            throw new NotImplementedException();
        }
    }
}
