// Stand-in for the platform's workbench settings (IPortalSet): whether a menu shows (a menu that the menu service knows:
// the product's menus aren't here, so none does) and the account set's flag that the workbench settings are in use,
// kept in memory as it is set (none at the start).
using System;
using System.Data;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.Interface;

namespace Ufida.T.EAP.Portal.Interface
{
    public class PortalSetService : IPortalSet
    {
        private static int? isUsed;

        public bool CheckMenuVisibilityByCode(object p0)
        {
            return ServiceFactory.getService<IMenuService>().GetMenuNameByCode(Convert.ToString(p0)) != null;
        }

        /// <summary>The flag as set: one row (Name, Value) once it has been set, else none.</summary>
        public DataTable GetSystemIsShow()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Value", typeof(int));
            if (isUsed.HasValue)
            {
                table.Rows.Add("WorkPlatFormSetting", isUsed.Value);
            }
            return table;
        }

        public void UpdateAccInformation(int isUsed)
        {
            PortalSetService.isUsed = isUsed;
        }
    }
}
