// Stand-in for Ufida.T.EAP.Account.Interface.IPOSBack, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Account.Interface
{
    public interface IPOSBack
    {
        Ufida.T.EAP.Data.UFTable GetBackupPlan(string id);

        dynamic CheckPreviewValue(int p0);

        dynamic CheckNextValue(int p0);

        Ufida.T.EAP.Data.UFTable GetNextID();

        void AddBackupPlan(string planId, string planname, string scheduleType, string period, int day, DateTime startDay, DateTime startTime, string storeIds, string storeNames, int hours, string path, int saveDays, bool isActive, int planid, bool isAdmin);

        void UpdateBackupPlan(string p0, string planname, string scheduleType, string period, int day, DateTime startDay, DateTime startTime, string storeIds, string storeNames, int hours, string path, int saveDays, bool isActive);

        Ufida.T.EAP.Data.UFTable GetBackupPlans();

        bool CheckExistValue(string num);

        bool CheckExistID(string id);
    }
}
