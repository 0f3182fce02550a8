// Stand-in for the retail member service (IMember), which no part holds: the columns that a member import may take one
// at a time are the member import's description's (Appserver/config/ImportExport/Member.xml) columns, less its key.
// No member archive is kept here; what needs one still throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ufida.T.AA.DR.Interface;
using Ufida.T.EAP.Aop;

namespace Ufida.T.AA.DR.Service
{
    public class MemberService : IMember
    {
        public List<MemberColumnImportSetting> GetMemberColumnImportSettings()
        {
            string path = Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName, "Appserver", "config", "ImportExport", "Member.xml");
            return XDocument.Load(path).Root.Elements("Column")
                .Where(c => (string)c.Attribute("Key") != "true")
                .Select(c => new MemberColumnImportSetting { Name = (string)c.Attribute("Field"), Title = (string)c.Attribute("Caption") })
                .ToList();
        }

        public bool CheckExistByMemberCard(string cardcode)
        {
            throw new NotImplementedException();
        }

        public string GetMemberCodeFromCardCode(string cardcode)
        {
            throw new NotImplementedException();
        }

        public bool ExtendExpiryDateMoreDays(string realIds, int moreDays)
        {
            throw new NotImplementedException();
        }

        public bool ExtendExpiryDateToDate(string realIds, DateTime p1)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void ClearTokenWhenRestoreAccount(string dataSource)
        {
            throw new NotImplementedException();
        }

        public bool CheckPwd(Ufida.T.AA.DR.DTO.MemberDTO memberDTO)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.AA.DR.DTO.MemberDTO ChangePwd(Ufida.T.AA.DR.DTO.MemberDTO memberDTO)
        {
            throw new NotImplementedException();
        }
    }
}
