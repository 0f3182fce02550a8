// Stand-in for the platform's operation service (IOperationService), which no part holds: the buttons (operations) that
// each menu defines, and each user's default action of a menu's operation (kept in memory). The platform's menu
// definitions aren't here, so no menu defines any: each menu's table is empty.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class OperationService : IOperationService
    {
        // The default action (and the scope it was set for) of each user's menu and operation.
        private static readonly Dictionary<string, KeyValuePair<int, string>> defaultActions = new Dictionary<string, KeyValuePair<int, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The menu's buttons as ToolButtonInfo, top-level ones only (none here).</summary>
        public object GetButtons(string voucherId, int p1, bool p2)
        {
            var buttons = new List<Ufida.T.EAP.SystemObject.ToolButtonInfo>();
            foreach (DataRow row in GetOperation(voucherId, p1).DataTable.Rows)
            {
                if (Convert.ToString(row["ParentId"]).Length == 0)
                {
                    buttons.Add(new Ufida.T.EAP.SystemObject.ToolButtonInfo { Name = Convert.ToString(row["OperationName"]), Title = Convert.ToString(row["Title"]), ToolTip = Convert.ToString(row["ToolTip"]), Items = new List<Ufida.T.EAP.SystemObject.ToolButtonInfo>() });
                }
            }
            return buttons;
        }

        public void ResetOperationCache()
        {
        }

        /// <summary>The menu's operations: one row each (OperationName, Title, ToolTip, Visibility, ParentId).</summary>
        public Ufida.T.EAP.Data.UFTable GetOperation(string menuCode, int p1)
        {
            var table = new DataTable("Operation");
            foreach (string column in new[] { "OperationName", "Title", "ToolTip", "Visibility", "ParentId" })
            {
                table.Columns.Add(column, typeof(string));
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Keeps the signed-in user's default action (p3) of the menu's operation (p2), for the scope of the user's
        /// buttons (p1); a user who isn't signed in is refused.</summary>
        public void SetBtnDefaultAction(string menuCode, int p1, string p2, string p3)
        {
            object user = Ufida.T.EAP.DataStruct.LoginInfoHelper.GetUserID();
            if (user == null)
            {
                throw new InvalidOperationException("Nobody is signed in.");
            }
            lock (defaultActions)
            {
                defaultActions[user + "|" + menuCode + "|" + p2] = new KeyValuePair<int, string>(p1, p3);
            }
        }
    }
}
