// Stand-in for Ufida.T.EAP.Interface.ISMSTemplate, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface ISMSTemplate
    {
        dynamic FindDtoByObjectForGzq(object p0);

        Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObject(object p0);
    }
}
