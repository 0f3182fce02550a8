// Stand-in for Ufida.T.EAP.Interface.IImageUploadService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IImageUploadService
    {
        List<dynamic> GetInventoryImgNum(string strinv);

        string GetVoucherImageInfo(string voucherid);

        void UpdateVoucherImageInfo(Ufida.T.EAP.SystemObject.FileInfo info, string voucherid, string imgInfo);

        void UploadImage(Ufida.T.EAP.SystemObject.FileInfo info);

        dynamic GetImage(string p0);

        void UpdateVoucherImageInfoBatch(List<Ufida.T.EAP.SystemObject.FileInfo> fileinfolist, object code, object imgInfo);
    }
}
