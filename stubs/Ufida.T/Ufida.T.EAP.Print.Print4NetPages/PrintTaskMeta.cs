// Stand-in for Ufida.T.EAP.Print.Print4NetPages.PrintTaskMeta, which no part holds: what the print page was asked to
// print (its print class, action, directory, voucher, template, task session and task type).
using System;

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class PrintTaskMeta
    {
        public PrintTaskMeta()
        {
        }

        public PrintTaskMeta(string printclass, string actionType, string printDirName, string vouchername, string templateid, string taskSessionID, PrintTaskType printTaskType)
        {
            PrintClass = printclass;
            ActionType = actionType;
            PrintDirName = printDirName;
            VoucherName = vouchername;
            TemplateID = templateid;
            TaskSessionID = taskSessionID;
            PrintTaskType = printTaskType;
        }

        public string PrintClass { get; set; }
        public string ActionType { get; set; }
        public string PrintDirName { get; set; }
        public string VoucherName { get; set; }
        public string TemplateID { get; set; }
        public string TaskSessionID { get; set; }
        public PrintTaskType PrintTaskType { get; set; }
    }
}
