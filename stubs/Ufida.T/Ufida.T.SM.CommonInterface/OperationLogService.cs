// Stand-in for the platform's operation log service: keeps the entries that the pages add, in memory, with when each was
// added; and the log's backup settings (how many days entries are kept, where older ones are written, how they are cleared).
// The clearing task writes the entries older than the days kept to a file in the backup folder (with ClearMode.Confirm),
// then drops them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ufida.T.EAP.CommonDTO;

namespace Ufida.T.SM.CommonInterface
{
    public class OperationLogService : IOperationLogService
    {
        private readonly List<KeyValuePair<DateTime, string>> entries = new List<KeyValuePair<DateTime, string>>();

        /// <summary>The backup settings as last saved; none until then.</summary>
        private Ufida.T.EAP.Aop.OperationLogBakParaInf settings;

        public void AddLog(BringType type, string module, string function, string content, Status status, string p5, string p6)
        {
            lock (entries)
            {
                entries.Add(new KeyValuePair<DateTime, string>(DateTime.Now, module + "\t" + function + "\t" + content + "\t" + status));
            }
        }

        public void AddLog(BringType uFOP_ADDLOG_EVENT, string p1, string p2, string strContent, Status uOFP_ADDLOG_SUCCESS, string p5, string p6, string machineName)
        {
            AddLog(uFOP_ADDLOG_EVENT, p1, p2, strContent, uOFP_ADDLOG_SUCCESS, p5, p6);
        }

        public void AddLogInf(BringType toMP, string p1, string p2, string p3, Status operationSuccess, string code, string p6, object voucherDate)
        {
            AddLog(toMP, p1, p2, p3, operationSuccess, code, p6);
        }

        /// <summary>The backup settings as last saved (a copy); null while none was saved.</summary>
        public Ufida.T.EAP.Aop.OperationLogBakParaInf GetLogParaInf()
        {
            lock (entries)
            {
                return settings == null ? null : new Ufida.T.EAP.Aop.OperationLogBakParaInf { KeepDays = settings.KeepDays, BakPath = settings.BakPath, ClearMode = settings.ClearMode };
            }
        }

        /// <summary>The folder that log backups go to by default: "LogBak" in the system's backup folder (AccountManager.GPath),
        /// or in this machine's temporary folder where none is set.</summary>
        public string GetLogBakPath()
        {
            string root = Ufida.T.EAP.Login.AccountManager.GPath;
            return Path.Combine(string.IsNullOrWhiteSpace(root) ? Path.GetTempPath() : root, "LogBak");
        }

        /// <summary>Keeps the settings.</summary>
        public void SaveLogParaInf(Ufida.T.EAP.Aop.OperationLogBakParaInf param)
        {
            lock (entries)
            {
                settings = new Ufida.T.EAP.Aop.OperationLogBakParaInf { KeepDays = param.KeepDays, BakPath = (param.BakPath ?? string.Empty).Trim(), ClearMode = param.ClearMode };
            }
        }

        /// <summary>Clears the entries older than the days kept: with ClearMode.Confirm they are first written to a file
        /// (OperationLog_{time}.txt) in the backup folder; without saved settings (or days) there is nothing to do.</summary>
        public void StartRunLogProcessTask()
        {
            lock (entries)
            {
                int days;
                if (settings == null || !int.TryParse(settings.KeepDays, out days))
                {
                    return;
                }
                DateTime before = DateTime.Now.AddDays(-days);
                List<KeyValuePair<DateTime, string>> old = entries.Where(e => e.Key < before).ToList();
                if (old.Count > 0 && settings.ClearMode == Ufida.T.EAP.Aop.ClearMode.Confirm)
                {
                    string folder = settings.BakPath.Length == 0 ? GetLogBakPath() : settings.BakPath;
                    Directory.CreateDirectory(folder);
                    File.WriteAllLines(Path.Combine(folder, "OperationLog_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt"),
                        old.Select(e => e.Key.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + e.Value));
                }
                entries.RemoveAll(e => e.Key < before);
            }
        }

        /// <summary>After a restore: the saved backup folder becomes the default one again.</summary>
        public void ResetLogBakPathAuto(string dataSource)
        {
            lock (entries)
            {
                if (settings != null)
                {
                    settings.BakPath = GetLogBakPath();
                }
            }
        }

        public void AddLogInf(Ufida.T.EAP.CommonDTO.BringType cARDCHARGE, string p1, string p2, string p3, Ufida.T.EAP.CommonDTO.Status sUCCESS, string p5, string p6)
        {
            throw new NotImplementedException();
        }
    }
}
