// Stand-in for Ufida.T.EAP.GZQ.UIP.SendInvitationPageBase, the RWS page base of the collaboration cloud's invitations: the
// cloud is a server that can't be had here, so it is never reached; the users and people to invite are the account set's.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.EAP.GZQ.UIP
{
    public class SendInvitationPageBase : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>The users to invite (the user grid's columns): each user of the account set in use, with its group; the
        /// status (flag) is empty, as no user is bound to the cloud here.</summary>
        public DataTable GetDataSource()
        {
            var table = NewTable("ID", "username", "useraccount", "usergroup", "usermobile", "flag", "userid");
            var users = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IUserService>();
            DataTable groups = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IGroupService>().FindAll().DataTable;
            foreach (Ufida.T.EAP.Privilege.UserDTO user in users.FindList("actorType=0 and isStoped=0"))
            {
                string groupId = users.FindGroupObjects(user.ID).Select(g => g.ID).FirstOrDefault();
                string groupName = groups.Rows.Cast<DataRow>().Where(g => Convert.ToString(g["id"]) == groupId).Select(g => Convert.ToString(g["name"])).FirstOrDefault();
                table.Rows.Add(table.Rows.Count + 1, string.IsNullOrEmpty(user.PersonName) ? user.Name : user.PersonName, user.Name, groupName, user.Mobile, null, user.ID);
            }
            return table;
        }

        /// <summary>The employees to invite (the person grid's columns): each person of the archive in use (AA_Person), with
        /// its department and mobile phone.</summary>
        public DataTable GetPersonDataSource()
        {
            var table = NewTable("ID", "username", "department", "usermobile", "flag", "userid");
            DataTable persons = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable("select p.id, p.name, d.name as department, p.mobilephone"
                + " from AA_Person p left join AA_Department d on d.id = p.iddepartment where coalesce(p.disabled, 0) = 0 order by p.code, p.id");
            foreach (DataRow person in persons.Rows)
            {
                table.Rows.Add(table.Rows.Count + 1, person["name"], person["department"], person["mobilephone"], null, person["id"]);
            }
            return table;
        }

        private static DataTable NewTable(params string[] columns)
        {
            var table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column);
            }
            return table;
        }

        /// <summary>Whether the cloud answers: it can't be reached.</summary>
        public bool CheckConnection()
        {
            return false;
        }

        public void Invitation(List<Ufida.T.EAP.Privilege.UserDTO> users, bool isPerson)
        {
            throw new NotImplementedException();
        }
    }
}
