// Stand-in for Ufida.T.EAP.Portal.Interface.IWorkPlanForm, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.Portal.Interface
{
    public interface IWorkPlanForm
    {
        dynamic GetWorkPlatFormList(string name, Ufida.T.EAP.Portal.DTO.WorkPlanForm.ListType basic);

        DataSet GetWorkPlatFormList(string strSelectedItem);

        dynamic GetWorkPlatItems();

        bool SaveWorkPlatFormList(string selItemValue, DataSet dsTemp);
    }
}
