// Stand-in for the platform's row-right services (IRowAuthService, IAuthControlService), which no part holds: the rights
// page's calls. No row-right definitions or field rights are set up here, and the DTO dictionary isn't here: a DTO is
// known by its name. An actor's relation and controls of an archive are those the page saved (HoldRowAuthService).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.UIP_RWS.Control;

namespace Ufida.T.EAP.Privilege.Service
{
    public class RowAuthService : IRowAuthService, IAuthControlService
    {
        /// <summary>The row-right definition of the DTO: none is set up, so null (the page then leaves its tab as it is).</summary>
        public RowAuthDTO FindByName(string dtoName, string productId)
        {
            return null;
        }

        /// <summary>The DTO's dictionary entry: its name is its id.</summary>
        public dynamic GetDTOInfoByName(string name)
        {
            return new Ufida.T.EAP.Domains.DTOInfo { Id = name, Name = name };
        }

        /// <summary>Whether the actor's field rights are controlled: none is set up.</summary>
        public bool IsControlFieldAuth(string userId)
        {
            return false;
        }

        /// <summary>How the actor's conditions on the archive's rows join its detail rows, as saved: 0 none, 4 or, 5 and.</summary>
        public int GetDataContorlType(string classEntityId, string requestId)
        {
            return HoldRowAuthService.Settings(requestId, classEntityId).ConditionDetailsRelation;
        }

        /// <summary>The actor's controls of the archive's rows by their maker (551: dataauthtype 2 the maker, 3 the auditor) or
        /// document type (233: dataauthtype 8); controltype 2 vouchers, 6 documents; iscontrol whether it is controlled.</summary>
        public dynamic FindTable(string requestId, string p1)
        {
            ArchivesDTO kept = HoldRowAuthService.Settings(requestId, p1);
            var table = new DataTable();
            table.Columns.Add("dataauthtype", typeof(int));
            table.Columns.Add("controltype", typeof(int));
            table.Columns.Add("iscontrol", typeof(bool));
            if (p1 == "551")
            {
                table.Rows.Add(2, 2, kept.IsControlVoucher != 0);
                table.Rows.Add(2, 6, kept.IsControlDoc != 0);
                table.Rows.Add(3, 2, kept.IsControlAuditVoucher != 0);
                table.Rows.Add(3, 6, kept.IsControlAuditDoc != 0);
            }
            else if (p1 == "233")
            {
                table.Rows.Add(8, 6, kept.IsControlDoc != 0);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        private static readonly Dictionary<ArchieveLevel, string> levelTables = new Dictionary<ArchieveLevel, string>
        {
            { ArchieveLevel.Department, "AA_Department" }, { ArchieveLevel.Project, "AA_Project" },
            { ArchieveLevel.Client, "AA_PartnerClass" }, { ArchieveLevel.Supplier, "AA_PartnerClass" }
        };

        /// <summary>The ids of the rows under the given ones (comma-separated) in the archive's tree (by idparent), at every
        /// level below, comma-separated; empty where none.</summary>
        public string GetSubLevelId(string levelId, ArchieveLevel department)
        {
            long[] ids = (levelId ?? string.Empty).Split(',').Select(i => { long id; return long.TryParse(i.Trim(), out id) ? id : (long?)null; })
                .Where(i => i != null).Select(i => i.Value).ToArray();
            string table = levelTables[department];
            DataTable rows = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("with recursive sub(id) as (select id from " + table
                + " where idparent = any(@ids) union select c.id from " + table + " c join sub on c.idparent = sub.id) select id from sub order by id",
                new Dictionary<string, object> { { "@ids", ids } }).DataTable;
            return string.Join(",", rows.Rows.Cast<DataRow>().Select(r => r["id"].ToString()));
        }

        public dynamic Create(string actorID, string p1, bool isControlFie)
        {
            throw new NotImplementedException();
        }
    }
}
