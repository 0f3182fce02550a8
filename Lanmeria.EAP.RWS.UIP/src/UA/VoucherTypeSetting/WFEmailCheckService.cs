/*
 * Finds workflow users who cannot be emailed, for document-setting rows that have workflow email
 * turned on, and checks the message center's email settings. The constructor filters the table
 * once into a list of enabled rows. GetNoEmailUserNames then loads the workflow solution for each
 * enabled row by its code_txt and gathers the distinct user-type performer ids into a quoted,
 * comma-separated list. It fetches those users with their person info and returns the names of
 * those with no person or an empty email address. CheckEmailConnect is static and separate from
 * this state.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege.DTO;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.Service;
using Ufida.T.SM.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.MessageCenter.Interface;

namespace Lanmeria.EAP.RWS.UIP.UA.VoucherTypeSetting
{
    internal class WFEmailCheckService
    {
        /// <summary>
        /// Rows of _dt with IsEnableWFEmail true, filled once in the constructor, so later edits to
        /// the table are not seen.
        /// </summary>
        private List<DataRow> _enableWFEmailDrLst = new List<DataRow>();
        private DataTable _dt;

        public WFEmailCheckService(DataTable dt)
        {
            _dt = dt;
            InitEnabledWFEmailDrLst();
        }

        private void InitEnabledWFEmailDrLst()
        {
            foreach (DataRow dr in _dt.Rows)
            {
                // DBNull counts as disabled; other values go through bool.Parse, which accepts
                // "True"/"False" in any case and throws FormatException on other text.
                bool isEnableWFEmail = dr["IsEnableWFEmail"] == DBNull.Value ? false : bool.Parse(dr["IsEnableWFEmail"].ToString());
                if (isEnableWFEmail)
                {
                    _enableWFEmailDrLst.Add(dr);
                }
            }
        }

        public string GetNoEmailUserNames()
        {
            string ids = string.Empty;
            foreach (DataRow dr in _enableWFEmailDrLst)
            {
                WFSolution wfSolution = WFSelfStaticService.GetWFSolution(dr["code_txt"].ToString());
                
                // Rows whose code has no workflow solution add no ids.
                if (wfSolution == null)
                    continue;

                foreach (WFNode node in wfSolution.WFNodes)
                {
                    foreach (WFPerformer performer in node.WFPerformers)
                    {
                        if (performer.PerformerType == WFConsts.WFPerformerType.User)
                        {
                            // Doubling quotes keeps the id a valid SQL literal, e.g. abc'd becomes
                            // 'abc''d'.
                            string quotedId = "'" + performer.PerformerValue.Replace("'", "''") + "'";
                            // Skips ids already collected, compared ignoring case, so a user
                            // appearing in several nodes or solutions is queried once.
                            if (ids.IndexOf(quotedId, StringComparison.CurrentCultureIgnoreCase) == -1)
                            {
                                ids += quotedId + ",";
                            }
                        }
                    }
                }
            }
            // Drops the final comma, e.g. 'A','B', becomes 'A','B'.
            ids = ids.TrimEnd(',');

            // With no user performers the lookup is skipped and an empty string returned.
            if (ids == string.Empty)
                return string.Empty;

            IList<UserDTO> userDTOLst = WFRelativeStaticService.FindUserDTOList(" id in (" + ids + ")");
            string userNames = string.Empty;
            foreach (UserDTO dto in userDTOLst)
            {
                // A user with no person record has no email address, so it is reported.
                if (dto.Person == null)
                {
                    userNames += dto.PersionName + ",";
                }
                else
                {
                    if (string.IsNullOrEmpty(dto.Person.EmailAddr))
                    {
                        userNames += dto.PersionName + ",";
                    }
                }
            }
            userNames = userNames.TrimEnd(',');
            return userNames;
        }

        /// <summary>
        /// Throws BusinessException with key WF_rand28 when the message center rejects the email
        /// settings.
        /// </summary>
        public static void CheckEmailConnect()
        {
            var ms = ServiceFactory.getService() as IMessageCenterService;
            if (!ms.CheckSettings(MessageType.Email))
            {
                throw new BusinessException("WF_rand28");
            }
        }
    }
}
