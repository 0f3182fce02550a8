// Stand-in for Ufida.T.EAP.Interface.ISMSTemplate, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface ISMSTemplate
    {
        dynamic FindDtoByObjectForGzq(object p0);

        Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObject(object p0);

        Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObject(object p0, string sendTime);

        Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObjectForGzq(object p0, string sendTime);

        Ufida.T.AA.DTO.SMSTemplateDTO FindByID(string id);

        System.Collections.Generic.IList<string> getDTODevelopFields(string dtoName);
    }
}
