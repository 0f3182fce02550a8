// Stand-in for the platform's operation service (IOperationService), which no part holds: the buttons (operations) that
// each menu defines. The platform's menu definitions aren't here, so no menu defines any: each menu's table is empty.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class OperationService : IOperationService
    {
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

        public void SetBtnDefaultAction(string menuCode, int p1, string p2, string p3)
        {
            throw new NotImplementedException();
        }
    }
}
