// Stand-in for Ufida.T.BAP.Web.Manager.SearchControlManager, which no part holds: written from its callers. It saves a
// search control's plan as the signed-in user's current plan of its search and style, in the search service.
using System;

namespace Ufida.T.BAP.Web.Manager
{
    public class SearchControlManager
    {
        public SearchControlManager()
        {
        }

        private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl simpleControl;
        private readonly string searchName;
        private readonly Ufida.T.EAP.QueryExt.DTO.SearchStyle searchStyle;

        /// <summary>Manages the control's plans of the search of the name, in the style.</summary>
        public SearchControlManager(Ufida.T.EAP.SearchControl.SimpleSearchControl commonSearchControl1, string p1, object searchLayout)
        {
            simpleControl = commonSearchControl1;
            searchName = p1;
            searchStyle = searchLayout is Ufida.T.EAP.QueryExt.DTO.SearchStyle ? (Ufida.T.EAP.QueryExt.DTO.SearchStyle)searchLayout : default(Ufida.T.EAP.QueryExt.DTO.SearchStyle);
            if (commonSearchControl1 != null && string.IsNullOrEmpty(commonSearchControl1.SearchName))
            {
                commonSearchControl1.SearchName = p1;
            }
        }

        /// <summary>Saves the control's plan (a new one of the search where it has none) as the user's current plan.</summary>
        public void SaveCommonSearch()
        {
            Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo plan = (simpleControl != null ? simpleControl.SearchPlan : null) ?? new Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo
            {
                ID = Guid.NewGuid().ToString(),
                PlanName = searchName,
                SearchStyle = searchStyle,
                SearchInfo = new Ufida.T.EAP.QueryExt.DTO.SearchInfo { Name = searchName }
            };
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            plan.UserID = user != null ? user.UserID : null;
            ((Ufida.T.EAP.QueryExt.Service.SearchService)Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.QueryExt.Interface.ISearchService>()).SavePlanAsCurrent(searchName, searchStyle, plan);
            if (simpleControl != null)
            {
                simpleControl.SearchPlan = plan;
            }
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

        public T GetFilterItemValue<T>(string p0)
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
