// Stand-in for the platform's row right service (IHoldRowAuthService), which no part holds: the row rights that the rights
// page saves for a user or group (SM/Privilege/Main.SaveArchieve) are kept in memory by actor, as the users and groups are
// (PrivilegeService), and read back by the page (FindRowAuth, IsFullAuth). The conditions that other pages put on an
// archive's rows (GetRowAuth) are not drawn from them: no caller shows which saved class types are the archive's own rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Privilege.DTO;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class HoldRowAuthService : IHoldRowAuthService
    {
        /// <summary>The rows granted (a row of an archive, by actor, archive, class type, row and, for accounts, year).</summary>
        private static readonly List<ArchivesDTO> granted = new List<ArchivesDTO>();
        /// <summary>The last saved entry of each actor's archive: its conditions' relation and its maker and document controls.</summary>
        private static readonly Dictionary<string, ArchivesDTO> settings = new Dictionary<string, ArchivesDTO>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The archives (by id) whose rows' code and name are read from a table.</summary>
        private static readonly Dictionary<string, string> archiveTables = new Dictionary<string, string>
        {
            { "75", "AA_Partner" }, { "241", "AA_Inventory" }, { "240", "AA_Department" }, { "78", "AA_Warehouse" }, { "96", "AA_Person" },
            { "601", "AA_DR_Store" }, { "607", "AA_DR_Member" }
        };

        private static bool Same(ArchivesDTO a, ArchivesDTO b)
        {
            return a.UserId == b.UserId && a.AuthObjectId == b.AuthObjectId && a.ClassType == b.ClassType && a.RowId == b.RowId
                && (a.AuthObjectId != "224" || a.Tag == b.Tag);
        }

        /// <summary>The actor's saved entry of the archive (its relation and controls), or one with none set.</summary>
        internal static ArchivesDTO Settings(string actorId, string archiveId)
        {
            ArchivesDTO kept;
            lock (granted)
            {
                return settings.TryGetValue(actorId + "|" + archiveId, out kept) ? kept : new ArchivesDTO { UserId = actorId, AuthObjectId = archiveId };
            }
        }

        /// <summary>The rows granted to the actor and the groups it belongs to.</summary>
        private static List<ArchivesDTO> Granted(string actorId)
        {
            var actors = new List<string> { actorId };
            actors.AddRange(Ufida.T.EAP.Aop.ServiceFactory.getService<IUserService>().FindGroupObjects(actorId).Select(g => g.ID));
            lock (granted)
            {
                return granted.Where(r => actors.Contains(r.UserId, StringComparer.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>The user's condition on the rows of the function (by its code): every row.</summary>
        public string GetRowAuth(string userId, string p1)
        {
            return "1=1";
        }

        /// <summary>The user's condition on the rows of the archive (by its DTO name): every row.</summary>
        public string GetRowAuthSqlByName(string userID, string p1)
        {
            return "1=1";
        }

        /// <summary>Whether the user's vouchers are controlled by their maker: the maker archive's (551) control of vouchers
        /// as the rights page saved it for the user.</summary>
        public bool IsHasVoucherByMaker(string userID)
        {
            return Settings(userID, "551").IsControlVoucher == 1;
        }

        public bool? IsHasVoucherUnAuditByMaker(string userID)
        {
            throw new NotImplementedException();
        }

        /// <summary>Gives the target actor the source's row rights in place of its own (CopyAddAuth).</summary>
        public bool CoverDataAuth(string suserId, string tuserId)
        {
            lock (granted)
            {
                List<ArchivesDTO> copies = granted.Where(r => r.UserId == suserId).Select(r => Copy(r, tuserId)).ToList();
                granted.RemoveAll(r => r.UserId == tuserId);
                granted.AddRange(copies);
                foreach (string key in settings.Where(k => k.Value.UserId == tuserId).Select(k => k.Key).ToList())
                {
                    settings.Remove(key);
                }
                foreach (KeyValuePair<string, ArchivesDTO> kept in settings.Where(k => k.Value.UserId == suserId).ToList())
                {
                    settings[tuserId + "|" + kept.Value.AuthObjectId] = Copy(kept.Value, tuserId);
                }
            }
            return true;
        }

        private static ArchivesDTO Copy(ArchivesDTO row, string actorId)
        {
            var copy = new ArchivesDTO();
            foreach (System.Reflection.PropertyInfo property in typeof(ArchivesDTO).GetProperties())
            {
                property.SetValue(copy, property.GetValue(row, null), null);
            }
            copy.UserId = actorId;
            return copy;
        }

        /// <summary>The actor's granted rows of the archives asked for (an account's of the year in its Tag): the row's id, code and
        /// name (from the archive's table, where it has one), ArchivesType (the archive's ArchivesEnum as asked), type (the saved
        /// class type), OnlyRead (a warehouse's right), AuthObjectId and Tag.</summary>
        public Ufida.T.EAP.Data.UFTable FindRowAuth(string requestId, Ufida.T.EAP.Privilege.DTO.AuthParaDTO[] authParas)
        {
            var table = new DataTable();
            table.Columns.Add("id");
            table.Columns.Add("code");
            table.Columns.Add("name");
            table.Columns.Add("ArchivesType", typeof(int));
            table.Columns.Add("type", typeof(int));
            table.Columns.Add("OnlyRead");
            table.Columns.Add("AuthObjectId");
            table.Columns.Add("Tag");
            List<ArchivesDTO> rows;
            lock (granted)
            {
                rows = granted.Where(r => r.UserId == requestId).ToList();
            }
            foreach (AuthParaDTO para in (authParas ?? new AuthParaDTO[0]).Where(p => p != null))
            {
                foreach (ArchivesDTO row in rows.Where(r => r.AuthObjectId == para.Id && (string.IsNullOrEmpty(para.Tag) || r.Tag == para.Tag)))
                {
                    string tableName;
                    DataRow archive = null;
                    long id;
                    if (archiveTables.TryGetValue(row.AuthObjectId, out tableName) && long.TryParse(row.RowId, out id))
                    {
                        archive = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select code, name from " + tableName + " where id = @id",
                            new Dictionary<string, object> { { "@id", id } }).DataTable.Rows.Cast<DataRow>().FirstOrDefault();
                    }
                    int type;
                    table.Rows.Add(row.RowId, archive == null ? null : archive["code"], archive == null ? null : archive["name"], (int)para.AuthArchivesEnum,
                        int.TryParse(row.ClassType, out type) ? type : 0, row.WareHouseRight, row.AuthObjectId, row.Tag);
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>The signed-in user's archives, of those given, whose rows are limited (IsFullAuth(int, string[])).</summary>
        public System.Collections.Generic.List<dynamic> IsFullAuth(string[] p0)
        {
            return Limited(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.UserID, p0);
        }

        /// <summary>The user's archives, of those given, whose rows are limited: those where the user or its group was granted
        /// some rows. An empty list: the user holds every row of them.</summary>
        public System.Collections.Generic.List<dynamic> IsFullAuth(int p0, string[] p1)
        {
            return Limited(p0.ToString(), p1);
        }

        private static List<dynamic> Limited(string userId, string[] archiveIds)
        {
            List<ArchivesDTO> rows = Granted(userId);
            return (archiveIds ?? new string[0]).Where(a => rows.Any(r => r.AuthObjectId == a)).Cast<dynamic>().ToList();
        }

        /// <summary>True when the user or its group was granted accounts (224) of a year other than the one given.</summary>
        public bool IsHasOtherYearAccountAuth(string userId, string year)
        {
            return Granted(userId).Any(r => r.AuthObjectId == "224" && r.Tag != year);
        }

        /// <summary>The entries that change what is kept: a row granted or taken away, or another relation or control.</summary>
        public Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] GetChangedArchives(Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] privilegeArchives)
        {
            return privilegeArchives.Where(a =>
            {
                ArchivesDTO kept = Settings(a.UserId, a.AuthObjectId);
                bool held;
                lock (granted)
                {
                    held = granted.Any(r => Same(r, a));
                }
                return held != (a.IsSelected && !string.IsNullOrEmpty(a.RowId)) || kept.ConditionDetailsRelation != a.ConditionDetailsRelation
                    || kept.IsControlVoucher != a.IsControlVoucher || kept.IsControlDoc != a.IsControlDoc
                    || kept.IsControlAuditVoucher != a.IsControlAuditVoucher || kept.IsControlAuditDoc != a.IsControlAuditDoc;
            }).ToArray();
        }

        /// <summary>Keeps each entry: its row granted where it is selected, else taken away; and its archive's relation and controls.</summary>
        public bool UpdateRowAuth(Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] privilegeArchives)
        {
            lock (granted)
            {
                foreach (ArchivesDTO entry in privilegeArchives)
                {
                    granted.RemoveAll(r => Same(r, entry));
                    if (entry.IsSelected && !string.IsNullOrEmpty(entry.RowId))
                    {
                        granted.Add(entry);
                    }
                    settings[entry.UserId + "|" + entry.AuthObjectId] = entry;
                }
            }
            return true;
        }

        /// <summary>The SQL of the enumeration items that a reference lists: none, since no enumeration table is kept here.</summary>
        public dynamic GetControlEnumSql(string p0)
        {
            return string.Empty;
        }

        public bool IsHasRowObjectAuth(string p0, string p1, object p2)
        {
            throw new NotImplementedException();
        }
    }
}
