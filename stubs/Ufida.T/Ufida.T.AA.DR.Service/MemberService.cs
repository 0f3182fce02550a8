// Stand-in for the retail member service (IMember), which no part holds: the columns that a member import may take one
// at a time are the member import's description's (Appserver/config/ImportExport/Member.xml) columns, less its key.
// The member archive is AA_DR_Member: a member's password is checked and changed there, its expiry date extended, and
// members are found by their card or by a condition (the caller's own, run as given).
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

        /// <summary>Whether a member holds the card.</summary>
        public bool CheckExistByMemberCard(string cardcode)
        {
            return GetMemberCodeFromCardCode(cardcode) != null;
        }

        /// <summary>The code of the member who holds the card, or null.</summary>
        public string GetMemberCodeFromCardCode(string cardcode)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select code from AA_DR_Member where cardcode = @card order by id",
                new Dictionary<string, object> { { "@card", cardcode } })["code"] as string;
        }

        /// <summary>Extends each member's expiry date by the days (from today where it has none); whether every member of
        /// the ids ("3,7") is in the archive.</summary>
        public bool ExtendExpiryDateMoreDays(string realIds, int moreDays)
        {
            return Extend("expirydate = coalesce(expirydate, current_date) + @days", realIds, "@days", moreDays);
        }

        /// <summary>Extends each member's expiry date to the date, where it ends before it (or has none); whether every
        /// member of the ids is in the archive.</summary>
        public bool ExtendExpiryDateToDate(string realIds, DateTime p1)
        {
            return Extend("expirydate = case when expirydate >= @date then expirydate else @date end", realIds, "@date", p1.Date);
        }

        private static bool Extend(string set, string realIds, string name, object value)
        {
            long[] ids = (realIds ?? string.Empty).Split(',').Select(id => long.Parse(id.Trim())).Distinct().ToArray();
            int updated = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("update AA_DR_Member set " + set + ", ts = ts + 1 where id = any(@ids) returning id",
                new Dictionary<string, object> { { "@ids", ids }, { name, value } }).Count;
            return updated == ids.Length;
        }

        /// <summary>The members of the condition (ID, code, name, card), by ID.</summary>
        public System.Collections.IList FindList(string p0, string p1)
        {
            var list = new List<Ufida.T.AA.DR.DTO.MemberDTO>();
            foreach (System.Data.DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, cardcode, ts from AA_DR_Member where " + p1 + " order by id").DataTable.Rows)
            {
                list.Add(new Ufida.T.AA.DR.DTO.MemberDTO { ID = row["id"].ToString(), Code = row["code"] as string, Name = row["name"] as string, CardCode = row["cardcode"] as string, Ts = row["ts"].ToString() });
            }
            return list;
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
