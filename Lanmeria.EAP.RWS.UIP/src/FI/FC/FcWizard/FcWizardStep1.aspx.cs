/*
 * Builds the first step of a wizard page. During pre-load, a padded, left-floated div is added to
 * the page. CollectControls hands that div to the base page under the key "gridContainer", and
 * also copies the current user's data source and user ID into two public fields.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls;
using System.Web;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.FcWizard
{
    // 类 FcWizardStep1 的摘要说明。
	public class FcWizardStep1:NavigatorStepPage
	{
		
        private readonly  HtmlGenericControl gridContainer = new HtmlGenericControl("div"){ID = "gridContainer"};

		/// <summary>
		/// Both fields start empty and are filled only when CollectControls runs, so code reading
		/// them earlier sees empty strings.
		/// </summary>
		public string dataSource = string.Empty;
		public string userId = string.Empty;


        /// <summary>
        /// 加载前事件
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.gridContainer.AddStyle("padding-left:5px; padding-right:5px; padding-top:5px; padding-bottom:5px; float:left;");
            AddControls(gridContainer);
        }

        /// <summary>
        /// Load 事件
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            var col = new Dictionary<string, Control>();
            col.Add("gridContainer", gridContainer);
            
            // The 'as' cast gives null when the current user object is not a UserInfo, and the
            // next two lines dereference the result directly.
            var user = TPContext.Current.User as UserInfo;
            dataSource = user.DataSource;
            userId = user.UserID;
            return col;
        }
	}
}
