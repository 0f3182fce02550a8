// Stand-in for Ufida.T.BAP.Web.Manager.SearchControlManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Manager
{
    public class SearchControlManager
    {
        public SearchControlManager()
        {
        }

        public SearchControlManager(Ufida.T.EAP.SearchControl.SimpleSearchControl commonSearchControl1, string p1, object searchLayout)
        {
            throw new NotImplementedException();
        }

        public void SaveCommonSearch()
        {
            throw new NotImplementedException();
        }

        public dynamic SearchControl { get; set; }

        public string GetSeachSql()
        {
            throw new NotImplementedException();
        }

        public void SetItemValue(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public void GetFilterItemValue<T>(string p0)
        {
            throw new NotImplementedException();
        }

        public static string GetSeachSql(string p0, object passport)
        {
            throw new NotImplementedException();
        }

        public T FindFilterControlByName<T>(string p0)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.WebControls.RefComboBox[] FindBetweenControl<T>(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetBetweenControlValue(string p0, object[] objsResult)
        {
            throw new NotImplementedException();
        }

        public void SetControlState(string p0, object hide)
        {
            throw new NotImplementedException();
        }

        public SearchControlManager(Ufida.T.EAP.Aop.SearchPlanControl ctr, Ufida.T.EAP.QueryExt.DTO.SearchStyle simple)
        {
            throw new NotImplementedException();
        }
    }
}
