// Stand-in for Ufida.T.AA.DR.Interface.IMember, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DR.Interface
{
    public interface IMember
    {
        bool CheckExistByMemberCard(string cardcode);

        string GetMemberCodeFromCardCode(string cardcode);

        bool ExtendExpiryDateMoreDays(string realIds, int moreDays);

        bool ExtendExpiryDateToDate(string realIds, DateTime p1);

        List<Ufida.T.EAP.Aop.MemberColumnImportSetting> GetMemberColumnImportSettings();

        System.Collections.IList FindList(string p0, string p1);

        void ClearTokenWhenRestoreAccount(string dataSource);

        bool CheckPwd(Ufida.T.AA.DR.DTO.MemberDTO memberDTO);

        Ufida.T.AA.DR.DTO.MemberDTO ChangePwd(Ufida.T.AA.DR.DTO.MemberDTO memberDTO);
    }
}
