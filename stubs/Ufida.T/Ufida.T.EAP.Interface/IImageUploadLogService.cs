// Stand-in for Ufida.T.EAP.Interface.IImageUploadLogService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IImageUploadLogService
    {
        void InserImgLog(Ufida.T.EAP.Aop.EAP_Inventory_ImgUploadLog sheetinfo, List<Ufida.T.EAP.Aop.Eap_UserImageUploadLog_Detail> sheetdetailinfo);
    }
}
