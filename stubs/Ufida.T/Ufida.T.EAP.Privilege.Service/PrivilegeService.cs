// Stand-in for the platform's user and group services (IUserService, IGroupService): keeps the users of the account set and
// their groups in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.EAP.Privilege.Service
{
    public class PrivilegeService : IUserService, IGroupService, IFunctionAuthService
    {
        /// <summary>The group whose members manage the account set.</summary>
        public const string AccountManagerGroupId = "5";
        /// <summary>The system's administrator (admin), whom the sign-in gives this ID and no user list holds.</summary>
        public const string SystemAdministratorId = "1";

        private readonly List<UserDTO> users = new List<UserDTO>();
        private readonly Dictionary<string, string> groupOfUser = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly DataTable groups = NewTable("id", "name");
        /// <summary>The groups (ActorType 1) as they were created; the table above lists their id and name.</summary>
        private readonly List<UserDTO> groupDtos = new List<UserDTO>();
        private int lastId;

        /// <summary>A copy of the kept user or group of the ID (as a read from storage gives), or null: what a caller changes on
        /// it is kept only through Update.</summary>
        public UserDTO FindById(string id)
        {
            lock (users)
            {
                UserDTO kept = users.Concat(groupDtos).FirstOrDefault(u => string.Equals(u.ID, id, StringComparison.OrdinalIgnoreCase));
                return kept == null ? null : (UserDTO)kept.Clone();
            }
        }

        public List<UserDTO> FindGroupObjects(string userId)
        {
            string groupId;
            lock (users)
            {
                return groupOfUser.TryGetValue(userId ?? string.Empty, out groupId) ? new List<UserDTO> { new UserDTO { ID = groupId } } : new List<UserDTO>();
            }
        }

        public UFTable FindUserGroup(string userId)
        {
            DataTable table = NewTable("UserId", "GroupId");
            foreach (UserDTO group in FindGroupObjects(userId))
            {
                table.Rows.Add(userId, group.ID);
            }
            return new UFTable(table);
        }

        /// <summary>True when no user has the account name yet.</summary>
        public bool CheckAccountNum(string name)
        {
            return GetUserByName(name).Count == 0;
        }

        public List<UserDTO> GetUserByName(string name)
        {
            lock (users)
            {
                return users.Where(u => string.Equals(u.Name, (name ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>Creates the user (in the account managers' group for an administrator, else in the group chosen), or the
        /// group (ActorType 1).</summary>
        public bool Create(UserDTO user)
        {
            if (user != null && user.ActorType == 1)
            {
                return CreateGroup(user);
            }
            if (user == null || string.IsNullOrWhiteSpace(user.Name) || !CheckAccountNum(user.Name))
            {
                return false;
            }
            lock (users)
            {
                user.ID = NextId();
                users.Add(user);
                if (user.IsAdmin)
                {
                    groupOfUser[user.ID] = AccountManagerGroupId;
                }
                else
                {
                    KeepGroup(user);
                }
            }
            return true;
        }

        /// <summary>Puts the user in the group that its card chose (Idgroup), where it chose one.</summary>
        private void KeepGroup(UserDTO user)
        {
            if (!string.IsNullOrEmpty(Convert.ToString(user.Idgroup)))
            {
                groupOfUser[user.ID] = Convert.ToString(user.Idgroup);
            }
        }

        public bool Update(UserDTO user)
        {
            lock (users)
            {
                int groupIndex = groupDtos.FindIndex(g => string.Equals(g.ID, user.ID, StringComparison.OrdinalIgnoreCase));
                if (groupIndex >= 0)
                {
                    groupDtos[groupIndex] = user;
                    groups.Select().First(r => string.Equals(Convert.ToString(r["id"]), user.ID, StringComparison.OrdinalIgnoreCase))["name"] = user.Name;
                    return true;
                }
                int index = users.FindIndex(u => string.Equals(u.ID, user.ID, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    return false;
                }
                users[index] = user;
                KeepGroup(user);
                return true;
            }
        }

        /// <summary>The user card's save: the user, and whether to take from the user the collaboration cloud's master role,
        /// which no user holds here (no cloud user is bound: CollaborationAppService), so the user alone is saved.</summary>
        public bool Update(UserDTO user, bool? removeGZQMaster)
        {
            return Update(user);
        }

        /// <summary>A new user or group id; 1 is the system's administrator, 5 and 15 the account managers' and the public
        /// cloud's groups.</summary>
        private string NextId()
        {
            do
            {
                ++lastId;
            }
            while (lastId == 1 || lastId == 5 || lastId == 15);
            return lastId.ToString();
        }

        /// <summary>Adds the group: its name must be new among the groups.</summary>
        private bool CreateGroup(UserDTO group)
        {
            if (string.IsNullOrWhiteSpace(group.Name) || CheckOnly(group.Name))
            {
                return false;
            }
            lock (users)
            {
                group.ID = NextId();
                groupDtos.Add(group);
                groups.Rows.Add(group.ID, group.Name);
            }
            return true;
        }

        /// <summary>True when a group holds the name.</summary>
        public bool CheckOnly(string name)
        {
            return CheckOnly(null, name);
        }

        /// <summary>True when a group other than the one of the id holds the name.</summary>
        public bool CheckOnly(string id, string name)
        {
            lock (users)
            {
                return groupDtos.Any(g => !string.Equals(g.ID, id, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(g.Name, (name ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>True when a built-in (system) group holds the name.</summary>
        public bool CheckIsSystempGroupName(string name)
        {
            lock (users)
            {
                return groupDtos.Any(g => g.IsSystem && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The highest order number among the groups; 0 when there is none.</summary>
        public int GetGroupMaxOrderNo()
        {
            lock (users)
            {
                return groupDtos.Select(g => g.OrderNum == null ? 0 : (int)Convert.ToInt32(g.OrderNum)).DefaultIfEmpty(0).Max();
            }
        }

        /// <summary>The group's member users.</summary>
        public List<UserDTO> FindUserObjects(string groupId)
        {
            lock (users)
            {
                return users.Where(u => groupOfUser.ContainsKey(u.ID) && string.Equals(groupOfUser[u.ID], groupId, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>True when the user has signed in to the account set.</summary>
        public bool IsUserAccountUsed(string userId)
        {
            return UserOnlineStatusHelp.HasSignedIn(userId);
        }

        public UFTable FindAll()
        {
            lock (users)
            {
                return new UFTable(groups.Copy());
            }
        }

        /// <summary>The members of the group: a row with its UserId each.</summary>
        public UFTable FindUser(string groupId)
        {
            DataTable table = NewTable("UserId", "GroupId");
            lock (users)
            {
                foreach (KeyValuePair<string, string> member in groupOfUser.Where(m => m.Value == groupId))
                {
                    table.Rows.Add(member.Key, member.Value);
                }
            }
            return new UFTable(table);
        }

        /// <summary>True for a member of the account managers' group, and for the signed-in system administrator.</summary>
        public bool IsAccountManager(string userId)
        {
            string groupId;
            UserInfo signedIn = TPContext.Current.User;
            if (signedIn != null && signedIn.IsAdmin && string.Equals(signedIn.UserID, userId, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            lock (users)
            {
                return groupOfUser.TryGetValue(userId ?? string.Empty, out groupId) && groupId == AccountManagerGroupId;
            }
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

        /// <summary>The signed-in user (TPContext), as the user list holds it, else as the sign-in gave it; a user of no
        /// marketing organisation is the head office's, as the user card gives a new user.</summary>
        public Ufida.T.EAP.Privilege.UserDTO GetCurrentUser()
        {
            UserInfo user = TPContext.Current.User;
            UserDTO current = user == null ? null : FindById(user.UserID)
                ?? new UserDTO { ID = user.UserID, Code = user.UserName, Name = user.UserName, PersonName = user.PersonName, IsAdmin = user.IsAdmin };
            if (current != null && current.IdMarketingOrgan == null)
            {
                var head = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IMarketingOrganService>()
                    .FindList("*", "MarketingOrganDTO.IsHeaderQuaters = 1").Cast<Ufida.T.AA.DTO.MarketingOrganDTO>().FirstOrDefault();
                current.IdMarketingOrgan = head == null ? null : head.ID;
            }
            return current;
        }

        public Ufida.T.EAP.Data.UFTable GetUserMenu(string userID, Ufida.T.EAP.Aop.AccountCharacterEnum accounting)
        {
            throw new NotImplementedException();
        }

        public string ChangeOrgAdminCloudPwd(string pwd, string newPWd)
        {
            throw new NotImplementedException();
        }

        public string ChangeCurUserCloudPwd(string pwd, string newPWd)
        {
            throw new NotImplementedException();
        }

        /// <summary>Changes the password of the organisation's administrator, who is the signed-in user where that user manages
        /// the account set; else refused.</summary>
        public string ChangeOrgAdminPassword(string oldPassword, string newPassword)
        {
            UserInfo signedIn = TPContext.Current.User;
            if (signedIn == null || !IsAccountManager(signedIn.UserID))
            {
                return "只有账套主管可以修改组织管理员密码";
            }
            return ChangeCurrentUserPassword(oldPassword, newPassword);
        }

        /// <summary>Changes the signed-in user's password, both in UserManager.EncryptPass's form, where the old one is the
        /// kept one (a user given no password has the empty one): an empty answer; else why not.</summary>
        public string ChangeCurrentUserPassword(string oldPassword, string newPassword)
        {
            UserInfo signedIn = TPContext.Current.User;
            lock (users)
            {
                UserDTO user = signedIn == null ? null : users.FirstOrDefault(u => string.Equals(u.ID, signedIn.UserID, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                {
                    return "用户不存在";
                }
                string kept = user.Password;
                if (kept == null)
                {
                    new Ufida.T.EAP.CommonInterface.SystemManagement.UserManager().EncryptPass(ref kept);
                }
                if (kept != oldPassword)
                {
                    return "原密码错误";
                }
                user.Password = newPassword;
                return string.Empty;
            }
        }

        /// <summary>Drops what the user's sessions cached of the user after the user was changed: no session caches it here
        /// (the pages read the user list), so nothing to drop.</summary>
        public void ClearUserSessionCache(string userId)
        {
        }

        public void ClearCloudAppInfos(string userID)
        {
            throw new NotImplementedException();
        }

        /// <summary>The users and groups that the condition picks: terms column = value, column &lt;&gt; value or column in (values),
        /// each value 'text', N'text' or a number, joined by "and" (e.g. "Id='3' and actorType=0"); true is 1. The signed-in
        /// user counts as the sign-in gave it where the list doesn't hold it.</summary>
        public IList<Ufida.T.EAP.Privilege.UserDTO> FindList(string p0)
        {
            List<UserDTO> all;
            lock (users)
            {
                all = users.Concat(groupDtos).Select(u => (UserDTO)u.Clone()).ToList();
            }
            UserDTO signedIn = GetCurrentUser();
            if (signedIn != null && !all.Any(u => string.Equals(u.ID, signedIn.ID, StringComparison.OrdinalIgnoreCase)))
            {
                all.Add(signedIn);
            }
            foreach (string term in System.Text.RegularExpressions.Regex.Split(p0 ?? string.Empty, @"\s+and\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                if (term.Trim().Length == 0)
                {
                    continue;
                }
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(term, @"^\s*(\w+)\s*(=|<>|\bin\b)\s*(.*?)\s*$",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Reflection.PropertyInfo property = match.Success ? typeof(UserDTO).GetProperties()
                    .FirstOrDefault(c => string.Equals(c.Name, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) : null;
                if (property == null)
                {
                    throw new ArgumentException("Unknown condition: " + term);
                }
                string[] values = match.Groups[3].Value.Trim('(', ')').Split(',')
                    .Select(v => v.Trim()).Select(v => (v.StartsWith("N'") ? v.Substring(1) : v).Trim('\'')).ToArray();
                bool negate = match.Groups[2].Value == "<>";
                all = all.Where(u =>
                {
                    object value = property.GetValue(u, null);
                    string text = value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value);
                    return values.Contains(text, StringComparer.OrdinalIgnoreCase) != negate;
                }).ToList();
            }
            return all;
        }

        public IList<Ufida.T.EAP.Privilege.UserDTO> FindListWithPersonInfo(string whereSql)
        {
            throw new NotImplementedException();
        }

        /// <summary>True when the actor sees the head office's data: always without marketing organisations, else where the
        /// actor is a user of the head office (IsHeadQuarters).</summary>
        public bool IsHeadMarketingOrgan(string actorID)
        {
            if (!IsSetupMarketOrgan())
            {
                return true;
            }
            Ufida.T.EAP.Privilege.UserDTO user = FindById(actorID) as Ufida.T.EAP.Privilege.UserDTO;
            return user != null && user.IsHeadQuarters;
        }

        /// <summary>The number of the account set's users in use (not stopped).</summary>
        public int GetUserNum()
        {
            lock (users)
            {
                return users.Count(u => !u.IsStoped);
            }
        }

        /// <summary>Deletes the user or the group of the DTO's ID (a group's memberships with it); false when none has it.</summary>
        public bool Delete(Ufida.T.EAP.Privilege.UserDTO p0)
        {
            string id = p0 == null ? null : p0.ID;
            lock (users)
            {
                int removed = users.RemoveAll(u => string.Equals(u.ID, id, StringComparison.OrdinalIgnoreCase));
                groupDtos.RemoveAll(g => string.Equals(g.ID, id, StringComparison.OrdinalIgnoreCase));
                foreach (DataRow row in groups.Select().Where(r => string.Equals(Convert.ToString(r["id"]), id, StringComparison.OrdinalIgnoreCase)))
                {
                    groups.Rows.Remove(row);
                    removed++;
                    foreach (string member in groupOfUser.Where(m => m.Value == id).Select(m => m.Key).ToList())
                    {
                        groupOfUser.Remove(member);
                    }
                }
                if (id != null)
                {
                    groupOfUser.Remove(id);
                }
                return removed > 0;
            }
        }

        /// <summary>True when the group has members.</summary>
        public bool CheckUser(string groupNum)
        {
            lock (users)
            {
                return groupOfUser.Values.Any(g => string.Equals(g, groupNum, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The user tree: each group (Category "Group", no parent), and each user under its group (no parent where it
        /// has none).</summary>
        public Ufida.T.EAP.Data.UFTable ConstructUserMenu()
        {
            DataTable table = NewTable("Id", "Name", "RealName", "ParentID", "Category", "MarketingName", "isStop");
            lock (users)
            {
                foreach (DataRow group in groups.Rows)
                {
                    table.Rows.Add(group["id"], group["name"], DBNull.Value, DBNull.Value, "Group", DBNull.Value, "False");
                }
                foreach (UserDTO user in users)
                {
                    string groupId;
                    Ufida.T.EAP.Privilege.UserDTO full = user as Ufida.T.EAP.Privilege.UserDTO;
                    table.Rows.Add(user.ID, full == null ? null : full.Name, string.IsNullOrEmpty(user.PersionName) ? (object)DBNull.Value : user.PersionName,
                        groupOfUser.TryGetValue(user.ID, out groupId) ? (object)groupId : DBNull.Value, DBNull.Value, DBNull.Value, user.IsStoped.ToString());
                }
            }
            return new UFTable(table);
        }

        /// <summary>The actors that rights can be copied from (CopyAddAuth's tree): the user tree's groups and users, each user
        /// of Category "User"; the page itself leaves out the target (the actor of the ID), so both kinds of target get the same rows.</summary>
        public Ufida.T.EAP.Data.UFTable ConstructAuthCopy(bool isUser, string actorId)
        {
            DataTable table = ConstructUserMenu().DataTable;
            foreach (DataRow row in table.Rows)
            {
                if (row["Category"] is DBNull)
                {
                    row["Category"] = "User";
                }
            }
            return new UFTable(table);
        }

        /// <summary>The groups that the retail cloud app concerns: that cloud can't be reached here (SMRetailService), so none.</summary>
        public void GetCCConcernGroupList(out List<string> lcccode, out List<string> lcccodename)
        {
            lcccode = new List<string>();
            lcccodename = new List<string>();
        }

        /// <summary>The actor's rights over the operations of all menus (the function right service's).</summary>
        public DataTable GetActorAllAuth(string id, bool p1)
        {
            IList<string> menuCodes = Ufida.T.EAP.Aop.ServiceFactory.getService<IMenuService>().GetMenuCodeList(null);
            return ((UFTable)Ufida.T.EAP.Aop.ServiceFactory.getService<IHoldFunctionAuthService>().GetFunctionAuthInfo(id, menuCodes)).DataTable;
        }

        public int GetAccCountByUserMobile(string mobile)
        {
            throw new NotImplementedException();
        }

        /// <summary>True when the account set runs with marketing organisations: the system option IsSetupMarketOrgan is 1.</summary>
        public bool IsSetupMarketOrgan()
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.Interface.ISystemOptionService>().GetValue("IsSetupMarketOrgan") == "1";
        }

        /// <summary>The condition on the menu tree's rows (DataTable.Select) that the actor may be granted: all but the head
        /// office's menus for an actor outside the head office; every menu for the head office.</summary>
        public string GetFilterCantAuth(string actorID)
        {
            IList<string> headOffice = Ufida.T.EAP.Aop.ServiceFactory.getService<IMenuService>().GetALLHeadOfficeMenuCode();
            return IsHeadMarketingOrgan(actorID) || headOffice.Count == 0 ? "1=1"
                : "ID not in ('" + string.Join("','", headOffice.Select(c => c.Replace("'", "''"))) + "')";
        }

        /// <summary>The condition on the menu tree's rows of the finance multi-organisation menus (ConstantVar's): none where
        /// none is named.</summary>
        public string GetFinanceMultiOrganMenueAuthSql(string actorID)
        {
            var menus = Ufida.T.EAP.Privilege.DTO.ConstantVar.FinanceMultiOrganMenus as System.Collections.IEnumerable;
            List<string> codes = menus == null ? new List<string>() : menus.Cast<object>().Select(m => Convert.ToString(m).Replace("'", "''")).ToList();
            return codes.Count == 0 ? "1=2" : "ID in ('" + string.Join("','", codes) + "')";
        }

        /// <summary>The three multi-organisation finance options: none is set up in this program (no organisations are
        /// collaborated: SCMCollaborate), so all off.</summary>
        public dynamic MulitOrgOptionValues()
        {
            return Tuple.Create(false, false, false);
        }
    }
}
