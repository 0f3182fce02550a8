// Stand-in for the retail member card change service (IMemberChangeCard): a member's card (and code) is changed in the
// member archive (AA_DR_Member). The card change's fields that name the member (Member_Code, Member_Name, ...) are its
// dynamic fields, as the card's layout (MemberChangeCard) names them.
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.AA.DR.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class MemberChangeCardService : IMemberChangeCard
    {
        private const string Columns = "id, code, name, cardcode, identificationcode, ts";

        /// <summary>A card change of the member as the caller read it (its ID and ts): a member that isn't there, or was
        /// changed since, is DTOManage1003. The signed-in user hands the card over.</summary>
        public dynamic GetInstance(MemberDTO memberDTO)
        {
            long id;
            DataRow row = memberDTO != null && long.TryParse(memberDTO.ID, out id) ? Member("id = @v", id) : null;
            if (row == null || (!string.IsNullOrEmpty(memberDTO.Ts) && memberDTO.Ts != row["ts"].ToString()))
            {
                throw new PlatformException { ErrorCode = "DTOManage1003" };
            }
            var change = new MemberChangeCardDTO { Member = ToDTO(row) };
            change.SetFieldValue("Member_Code", row["code"]);
            change.SetFieldValue("Member_Name", row["name"]);
            change.SetFieldValue("Member_CardCode", row["cardcode"] as string);
            change.SetFieldValue("Member_IdentificationCode", row["identificationcode"] as string);
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            change.SetFieldValue("HandPerson", user == null ? null : user.UserName);
            return change;
        }

        /// <summary>Gives the member of the change's code its new card, and its new code where one is given; a new card or
        /// code that another member holds is refused. The change then holds the member as changed.</summary>
        public void Create(MemberChangeCardDTO memberChangeCardDTO)
        {
            string code = Convert.ToString(memberChangeCardDTO.GetFieldValue("Member_Code"));
            DataRow member = Member("code = @v", code);
            if (member == null)
            {
                throw new PlatformException { ErrorCode = "DTOManage1003" };
            }
            if (string.IsNullOrEmpty(memberChangeCardDTO.NewCardCode))
            {
                throw new BusinessException("AADR_Member_NewCardCodeEmpty", "The new card's code is empty.");
            }
            DataRow holder = Member("cardcode = @v", memberChangeCardDTO.NewCardCode);
            if (holder != null)
            {
                throw new BusinessException("AADR_Member_CardCodeExist", "The card " + memberChangeCardDTO.NewCardCode + " is member " + holder["code"] + "'s.");
            }
            string newCode = string.IsNullOrEmpty(memberChangeCardDTO.NewCode) ? code : memberChangeCardDTO.NewCode;
            holder = Member("code = @v", newCode);
            if (holder != null && !Equals(holder["id"], member["id"]))
            {
                throw new BusinessException("AADR_Member_CodeExist", "The code " + newCode + " is another member's.");
            }
            DataRow changed = DBSessionFactory.getDBSession().findTable(
                "update AA_DR_Member set cardcode = @card, code = @code, ts = ts + 1 where id = @id returning " + Columns,
                new Dictionary<string, object> { { "@card", memberChangeCardDTO.NewCardCode }, { "@code", newCode }, { "@id", member["id"] } }).DataTable.Rows[0];
            memberChangeCardDTO.Member = ToDTO(changed);
        }

        private static DataRow Member(string condition, object value)
        {
            var rows = DBSessionFactory.getDBSession().findTable("select " + Columns + " from AA_DR_Member where " + condition + " order by id",
                new Dictionary<string, object> { { "@v", value } }).DataTable.Rows;
            return rows.Count == 0 ? null : rows[0];
        }

        private static MemberDTO ToDTO(DataRow row)
        {
            return new MemberDTO { ID = row["id"].ToString(), Code = row["code"] as string, Name = row["name"] as string, CardCode = row["cardcode"] as string, Ts = row["ts"].ToString() };
        }
    }
}
