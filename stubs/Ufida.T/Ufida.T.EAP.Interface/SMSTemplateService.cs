// Stand-in for the message center's template service (ISMSTemplate): the templates are kept with the message rules that
// save them (IVoucherMessageRule.Create, not set up here), so none is found; a template being edited lives in the
// session (SM/MessageCenter/SMSTemplate).
using System;

namespace Ufida.T.EAP.Interface
{
    public class SMSTemplateService : ISMSTemplate
    {
        /// <summary>The work-circle template of the message object: none is saved here.</summary>
        public dynamic FindDtoByObjectForGzq(object p0)
        {
            return null;
        }

        /// <summary>The SMS template of the message object: none is saved here.</summary>
        public Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObject(object p0)
        {
            return null;
        }

        /// <summary>The SMS template of the message object for the send hour: none is saved here.</summary>
        public Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObject(object p0, string sendTime)
        {
            return null;
        }

        /// <summary>The work-circle template of the message object for the send hour: none is saved here.</summary>
        public Ufida.T.AA.DTO.SMSTemplateDTO FindDtoByObjectForGzq(object p0, string sendTime)
        {
            return null;
        }

        /// <summary>The template of the ID: none is saved here.</summary>
        public Ufida.T.AA.DTO.SMSTemplateDTO FindByID(string id)
        {
            return null;
        }

        public System.Collections.Generic.IList<string> getDTODevelopFields(string dtoName)
        {
            throw new NotImplementedException();
        }
    }
}
