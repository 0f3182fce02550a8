// Stand-in for the platform's backup service (IBack), whose server backs SQL Server databases up and can't be had: it keeps
// the backup plans in memory and reports that backups go to this server (IsLocal). Backing up and restoring are not rebuilt.
using System;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Data;

namespace Ufida.T.EAP.Account.Interface
{
    public class BackService : IBack
    {
        private readonly DataTable plans = NewPlanTable();

        private static DataTable NewPlanTable()
        {
            var table = new DataTable("BackupPlan");
            // The columns under the names that the plan card reads (ShowIndex: the plan's number; state: active).
            table.Columns.Add("plan_ID", typeof(string));
            table.Columns.Add("ShowIndex", typeof(int));
            table.Columns.Add("plan_Name", typeof(string));
            table.Columns.Add("scheduleType", typeof(string));
            table.Columns.Add("planPeriod", typeof(string));
            table.Columns.Add("occursDays", typeof(int));
            table.Columns.Add("startDay", typeof(DateTime));
            table.Columns.Add("startTime", typeof(DateTime));
            table.Columns.Add("occursHours", typeof(int));
            table.Columns.Add("backupPath", typeof(string));
            table.Columns.Add("saveDays", typeof(int));
            table.Columns.Add("state", typeof(bool));
            table.Columns.Add("isAdmin", typeof(bool));
            return table;
        }

        /// <summary>The backup server's settings: backups go to this server.</summary>
        public DataTable GetConfigTable()
        {
            var table = new DataTable("BackupConfig");
            table.Columns.Add("IsLocal", typeof(bool));
            table.Columns.Add("DatabaseServer", typeof(string));
            table.Rows.Add(true, string.Empty);
            return table;
        }

        public void GetPathConfig()
        {
        }

        public void AddBackupPlan(string planId, string planname, string scheduleType, string period, int day, DateTime startDay, DateTime startTime, int hours, string path, int saveDays, bool isActive, int planid, bool isAdmin)
        {
            lock (plans)
            {
                plans.Rows.Add(planId, planid, planname, scheduleType, period, day, startDay, startTime, hours, path, saveDays, isActive, isAdmin);
            }
        }

        public void UpdateBackupPlan(string p0, string planname, string scheduleType, string period, int day, DateTime startDay, DateTime startTime, int hours, string path, int saveDays, bool isActive)
        {
            lock (plans)
            {
                foreach (DataRow row in Rows(p0))
                {
                    row["plan_Name"] = planname;
                    row["scheduleType"] = scheduleType;
                    row["planPeriod"] = period;
                    row["occursDays"] = day;
                    row["startDay"] = startDay;
                    row["startTime"] = startTime;
                    row["occursHours"] = hours;
                    row["backupPath"] = path;
                    row["saveDays"] = saveDays;
                    row["state"] = isActive;
                }
            }
        }

        public UFTable GetBackupPlan()
        {
            lock (plans)
            {
                return new UFTable(plans.Copy());
            }
        }

        public UFTable GetBackupPlan(string id)
        {
            lock (plans)
            {
                DataTable table = plans.Clone();
                foreach (DataRow row in Rows(id))
                {
                    table.ImportRow(row);
                }
                return new UFTable(table);
            }
        }

        /// <summary>Whether a plan has the number.</summary>
        public bool CheckExistValue(string num)
        {
            lock (plans)
            {
                return plans.Rows.Cast<DataRow>().Any(row => Convert.ToString(row["ShowIndex"]) == num);
            }
        }

        public bool CheckExistID(string id)
        {
            lock (plans)
            {
                return Rows(id).Any();
            }
        }

        private System.Collections.Generic.IEnumerable<DataRow> Rows(string id)
        {
            return plans.Rows.Cast<DataRow>().Where(row => string.Equals(Convert.ToString(row["plan_ID"]), id, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Backs up the database of the account set's data source: refused where there is none (no account set of
        /// the number); the backup itself is the database server's and is not rebuilt.</summary>
        public System.Collections.Generic.List<string> BackupDatabaseWithImpersonation(string dsName, string destFileName, string shortName, string p3)
        {
            if (string.IsNullOrEmpty(dsName))
            {
                throw new InvalidOperationException("No account set to back up: it has no data source.");
            }
            throw new NotImplementedException();
        }
        /// <summary>The backup records (InsertBackup): one a backup file, with its account set, folder and cloud backup id
        /// (empty: cloud uploads are not rebuilt).</summary>
        private readonly DataTable records = NewRecordTable();

        private static DataTable NewRecordTable()
        {
            var table = new DataTable("BackupRecord");
            foreach (string column in new[] { "dsName", "backDate", "cAcc_Name", "BackName", "BackPath", "Remark", "cloudbakid", "filesize" })
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }

        /// <summary>Records a backup of the data source's account set (the file's name, folder, who made it).</summary>
        public void InsertBackup(string dsName, DateTime time, string accName, string shortName, string backPath, string p5, int p6)
        {
            lock (records)
            {
                records.Rows.Add(dsName, time.ToString("yyyy-MM-dd HH:mm:ss"), accName, shortName, backPath, p5, string.Empty, string.Empty);
            }
        }

        /// <summary>The backup records (cloud ones only where forOss), a copy, newest first.</summary>
        private UFTable Records(bool forOss)
        {
            lock (records)
            {
                DataTable table = records.Clone();
                foreach (DataRow row in records.Rows.Cast<DataRow>().Where(r => string.IsNullOrEmpty(Convert.ToString(r["cloudbakid"])) != forOss)
                    .OrderByDescending(r => Convert.ToString(r["backDate"])))
                {
                    table.ImportRow(row);
                }
                return new UFTable(table);
            }
        }
        public UFTable GetBackupFile(string empty) { throw new NotImplementedException(); }
        public dynamic GetAdditionalInfo(string dsName) { throw new NotImplementedException(); }
        public string GetDataId(string empty) { throw new NotImplementedException(); }
        /// <summary>The text printed with backups' and vouchers' print-outs and whether it is printed (1/0), by data source (the
        /// empty one: the system's), as last updated.</summary>
        private readonly System.Collections.Generic.Dictionary<string, object[]> printAdditionalInfo = new System.Collections.Generic.Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Keeps the print's additional text (additionalInfo) and whether it is printed (isPrint) for the data source (ds_Code;
        /// empty: the system's) of the edition.</summary>
        public void UpdatePrintAdditionalInfo(string ds_Code, string edition, string additionalInfo, int isPrint)
        {
            lock (printAdditionalInfo)
            {
                printAdditionalInfo[ds_Code ?? string.Empty] = new object[] { additionalInfo ?? string.Empty, isPrint };
            }
        }

        public UFTable GetPrintAdditionalInfoByDsName(string dataSource) { throw new NotImplementedException(); }

        /// <summary>The system's print additional text and whether it is printed, as one row; no row while none was set.</summary>
        public UFTable GetPrintAdditionalInfo()
        {
            var table = new DataTable();
            table.Columns.Add("AdditionalInfo", typeof(string));
            table.Columns.Add("IsPrint", typeof(int));
            lock (printAdditionalInfo)
            {
                object[] info;
                if (printAdditionalInfo.TryGetValue(string.Empty, out info))
                {
                    table.Rows.Add(info);
                }
            }
            return new UFTable(table);
        }
        public UFTable GetBackupFileAsDBName(string dbName) { throw new NotImplementedException(); }
        public UFTable GetBackupFileAsDBNameForOss(string dbName) { throw new NotImplementedException(); }
        /// <summary>The backup records on this server.</summary>
        public UFTable GetBackupFile(string p0, string p1, string tenantId) { return Records(false); }
        /// <summary>The backup records uploaded to the cloud.</summary>
        public UFTable GetBackupFileForOss(string p0, string p1, string tenantId) { return Records(true); }
        public void RestoreDatabaseForCreate(string databaseName, System.IO.Stream file, string name, string accountNum, string actName, bool p5) { throw new NotImplementedException(); }
        public void AfterRestoreDatabaseForCreate(Ufida.T.EAP.Aop.BackupFileAdditionalInfo accountInfo) { throw new NotImplementedException(); }
        public void RestoreDatabaseForWebCreateZid(string datasource, string p1, string filePath, string orgPath, string zid) { throw new NotImplementedException(); }
        public void UpdatePrintAdditionalInfoForNewAcount(string dsName) { throw new NotImplementedException(); }
        public void RestoreDatabaseForWebCreate(string datasource1, string backPath, string tempPath, string backName, string p4) { throw new NotImplementedException(); }
        public void RestoreDatabaseWithoutDel(string datasource, string tempPath, string backName) { throw new NotImplementedException(); }
        /// <summary>Removes the record of the backup file (its folder, account set and name).</summary>
        public void DeleteBackup(string backPath, string accountName, string backName)
        {
            lock (records)
            {
                foreach (DataRow row in records.Rows.Cast<DataRow>().Where(r => Convert.ToString(r["BackPath"]) == backPath
                    && Convert.ToString(r["cAcc_Name"]) == accountName && Convert.ToString(r["BackName"]) == backName).ToList())
                {
                    records.Rows.Remove(row);
                }
            }
        }
        public void DeleteOssBackUp(string backPath, string accountName, string backName) { throw new NotImplementedException(); }

        /// <summary>The plan before the number (the highest number below it), as a one-row table; none where there is none.
        /// No account set exists here (they come from restoring a backup, not rebuilt): the account set's plans are all
        /// the plans kept.</summary>
        public UFTable CheckPreviewValueAsAccount(int p0) { return CheckPreviewValue(p0); }

        /// <summary>The plan after the number (the lowest number above it); see CheckPreviewValueAsAccount.</summary>
        public UFTable CheckNextValueAsAccount(int p0) { return CheckNextValue(p0); }

        public UFTable CheckPreviewValue(int p0) { return Neighbour(n => n < p0, true); }

        public UFTable CheckNextValue(int p0) { return Neighbour(n => n > p0, false); }

        private UFTable Neighbour(Func<int, bool> side, bool highest)
        {
            lock (plans)
            {
                DataTable table = plans.Clone();
                var rows = plans.Rows.Cast<DataRow>().Where(row => side(Convert.ToInt32(row["ShowIndex"])));
                DataRow found = (highest ? rows.OrderByDescending(row => row["ShowIndex"]) : rows.OrderBy(row => row["ShowIndex"])).FirstOrDefault();
                if (found != null)
                {
                    table.ImportRow(found);
                }
                return new UFTable(table);
            }
        }

        /// <summary>The number that a new plan gets: one above the highest kept.</summary>
        public UFTable GetNextID()
        {
            lock (plans)
            {
                var table = new DataTable("NextID");
                table.Columns.Add("NextID", typeof(string));
                table.Rows.Add((plans.Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["ShowIndex"])).DefaultIfEmpty(0).Max() + 1).ToString());
                return new UFTable(table);
            }
        }

        /// <summary>The account sets that run the plan (AddBackupPlansForOss): one row each, with whether it uploads to the
        /// cloud (tooss "1").</summary>
        private readonly DataTable planAccounts = NewPlanAccountTable();

        private static DataTable NewPlanAccountTable()
        {
            var table = new DataTable("BackupPlanAccount");
            table.Columns.Add("plan_ID", typeof(string));
            table.Columns.Add("cAcc_Id", typeof(string));
            table.Columns.Add("tooss", typeof(string));
            return table;
        }

        private System.Collections.Generic.List<DataRow> PlanAccounts(string planId)
        {
            return planAccounts.Rows.Cast<DataRow>().Where(row => string.Equals(Convert.ToString(row["plan_ID"]), planId, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public UFTable GetBackupPlans(string id)
        {
            lock (plans)
            {
                DataTable table = planAccounts.Clone();
                foreach (DataRow row in PlanAccounts(id))
                {
                    table.ImportRow(row);
                }
                return new UFTable(table);
            }
        }

        /// <summary>Sets the account set to run the plan, uploading to the cloud or not; a plan with no account set named
        /// (the administrator's) runs for none.</summary>
        public void AddBackupPlansForOss(string planId, string cacc_Id, bool uploadToOss)
        {
            if (string.IsNullOrEmpty(cacc_Id))
            {
                return;
            }
            lock (plans)
            {
                DeleteBackupPlans(planId, cacc_Id);
                planAccounts.Rows.Add(planId, cacc_Id, uploadToOss ? "1" : "0");
            }
        }

        /// <summary>The account set no longer runs the plan (a copy of it was made for the account set alone).</summary>
        public void DeleteBackupPlans(string planid, string cacc_Id)
        {
            lock (plans)
            {
                foreach (DataRow row in PlanAccounts(planid).Where(r => Convert.ToString(r["cAcc_Id"]) == cacc_Id))
                {
                    planAccounts.Rows.Remove(row);
                }
            }
        }
    }
}
