// Stand-in for Ufida.T.EAP.Account.Interface.IBack, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Account.Interface
{
    public interface IBack
    {
        DataTable GetConfigTable();

        System.Collections.Generic.List<string> BackupDatabaseWithImpersonation(string dsName, string destFileName, string shortName, string p3);

        void InsertBackup(string dsName, DateTime time, string accName, string shortName, string backPath, string p5, int p6);

        Ufida.T.EAP.Data.UFTable GetBackupFile(string empty);

        dynamic GetAdditionalInfo(string dsName);

        string GetDataId(string empty);

        void UpdatePrintAdditionalInfo(string ds_Code, string edition, string additionalInfo, int isPrint);

        Ufida.T.EAP.Data.UFTable GetPrintAdditionalInfoByDsName(string dataSource);

        Ufida.T.EAP.Data.UFTable GetPrintAdditionalInfo();

        Ufida.T.EAP.Data.UFTable GetBackupFileAsDBName(string dbName);

        Ufida.T.EAP.Data.UFTable GetBackupFileAsDBNameForOss(string dbName);

        Ufida.T.EAP.Data.UFTable GetBackupFile(string p0, string p1, string tenantId);

        Ufida.T.EAP.Data.UFTable GetBackupFileForOss(string p0, string p1, string tenantId);

        void RestoreDatabaseForCreate(string databaseName, System.IO.Stream file, string name, string accountNum, string actName, bool p5);

        void AfterRestoreDatabaseForCreate(Ufida.T.EAP.Aop.BackupFileAdditionalInfo accountInfo);

        void RestoreDatabaseForWebCreateZid(string datasource, string p1, string filePath, string orgPath, string zid);

        void UpdatePrintAdditionalInfoForNewAcount(string dsName);

        void GetPathConfig();

        void RestoreDatabaseForWebCreate(string datasource1, string backPath, string tempPath, string backName, string p4);

        void RestoreDatabaseWithoutDel(string datasource, string tempPath, string backName);

        void DeleteBackup(string backPath, string accountName, string backName);

        void DeleteOssBackUp(string backPath, string accountName, string backName);

        Ufida.T.EAP.Data.UFTable GetBackupPlan(string id);

        Ufida.T.EAP.Data.UFTable GetBackupPlan();

        Ufida.T.EAP.Data.UFTable CheckPreviewValueAsAccount(int p0);

        Ufida.T.EAP.Data.UFTable CheckNextValueAsAccount(int p0);

        Ufida.T.EAP.Data.UFTable GetBackupPlans(string id);

        Ufida.T.EAP.Data.UFTable GetNextID();

        void DeleteBackupPlans(string planid, string cacc_Id);

        void AddBackupPlan(string planId, string planname, string scheduleType, string period, int day, DateTime startDay, DateTime startTime, int hours, string path, int saveDays, bool isActive, int planid, bool isAdmin);

        void AddBackupPlansForOss(string planId, string cacc_Id, bool uploadToOss);

        void UpdateBackupPlan(string p0, string planname, string scheduleType, string period, int day, DateTime startDay, DateTime startTime, int hours, string path, int saveDays, bool isActive);

        Ufida.T.EAP.Data.UFTable CheckPreviewValue(int p0);

        Ufida.T.EAP.Data.UFTable CheckNextValue(int p0);

        bool CheckExistValue(string num);

        bool CheckExistID(string id);
    }
}
