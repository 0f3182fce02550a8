// Stand-in for the retail member service (IMember), which no part holds: the columns that a member import may take one
// at a time are the member import's description's (Appserver/config/ImportExport/Member.xml) columns, less its key.
// The member archive is AA_DR_Member: a member's password is checked and changed there.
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
            string path = Ufida.T.EAP.Aop.AppserverConfig.Path("ImportExport", "Member.xml");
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

        /// <summary>Whether the password given is the member's, as the member archive (AA_DR_Member) keeps it: never for
        /// a member that isn't there, nor where either password is missing.</summary>
        public bool CheckPwd(Ufida.T.AA.DR.DTO.MemberDTO memberDTO)
        {
            long id;
            if (memberDTO == null || string.IsNullOrEmpty(memberDTO.Password) || !long.TryParse(memberDTO.ID, out id))
            {
                return false;
            }
            var rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select password from AA_DR_Member where id = @id",
                new Dictionary<string, object> { { "@id", id } }).DataTable.Rows;
            string kept = rows.Count == 0 ? null : Convert.ToString(rows[0]["password"]);
            return !string.IsNullOrEmpty(kept) && string.Equals(kept, memberDTO.Password, StringComparison.Ordinal);
        }

        /// <summary>Sets the member's password to the one given, where the member is as the caller read it (its ts); the
        /// member with its new ts. A member that isn't there, or that was changed since, is a PlatformException.</summary>
        public Ufida.T.AA.DR.DTO.MemberDTO ChangePwd(Ufida.T.AA.DR.DTO.MemberDTO memberDTO)
        {
            long id, ts;
            if (memberDTO == null || !long.TryParse(memberDTO.ID, out id) || !long.TryParse(memberDTO.Ts, out ts))
            {
                throw new Ufida.T.EAP.ErrorInfo.PlatformException { ErrorCode = "DTOManage1003" };
            }
            var rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "update AA_DR_Member set password = @password, ts = ts + 1 where id = @id and ts = @ts returning id, code, name, cardcode, ts",
                new Dictionary<string, object> { { "@password", string.IsNullOrEmpty(memberDTO.Password) ? null : memberDTO.Password }, { "@id", id }, { "@ts", ts } }).DataTable.Rows;
            if (rows.Count == 0)
            {
                throw new Ufida.T.EAP.ErrorInfo.PlatformException { ErrorCode = "DTOManage1003" };
            }
            return new Ufida.T.AA.DR.DTO.MemberDTO
            {
                ID = Convert.ToString(rows[0]["id"]),
                Code = Convert.ToString(rows[0]["code"]),
                Name = Convert.ToString(rows[0]["name"]),
                CardCode = Convert.ToString(rows[0]["cardcode"]),
                Ts = Convert.ToString(rows[0]["ts"]),
            };
        }
    }
}
