/*
 * Hosts a grid list view in a TongPage. Page_PreLoad adds a 600-pixel-high grid and a tips
 * placeholder to the page. Page_LoadComplete registers four localized text replacements for
 * account and common resource placeholders. CollectControls exposes the grid and placeholder under
 * the keys "grid" and "tips". ViewName selects the "baseInfoListView" view. GetController only
 * defers to the base page.
 */
using System.Collections.Generic;
using System.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Payload;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataCommon;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Enums;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.SM.MultiCompany
{
	public class MultiCompany : TongPage
    {
		protected override void Page_PreLoad()
		{
				this.grid.AddStyle("height:600px;");
				this.AddControls(this.grid);
				this.AddControls(tipsContainer);
		}

		protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			#region 设置多语资源
			// Each replacement swaps a resource placeholder id for the localized text of the named
			// resource.
			context.AddResults(new ReplaceTextResult[]{
            new ReplaceTextResult(){
				Id = "Resources.Account.Account1450",
				Text = GetGlobalResourceObject("Account", "Account1450")
            }});
			context.AddResults(new ReplaceTextResult[]{
            new ReplaceTextResult(){
				Id = "Resources.Account.NoRevocationSureDel",
				Text = GetGlobalResourceObject("Account", "NoRevocationSureDel")
            }});
			context.AddResults(new ReplaceTextResult[]{
            new ReplaceTextResult(){
				Id = "Resources.Common.CommonDelSuccess",
				Text = GetGlobalResourceObject("Common", "CommonDelSuccess")
            }});
            context.AddResults(new ReplaceTextResult[]{
            new ReplaceTextResult(){
				Id = "Resources.Account.Account1266",
				Text = GetGlobalResourceObject("Account", "Account1266")
            }});
			#endregion
			base.Page_LoadComplete(context);

		}
		/// <summary>
		/// The keys "grid" and "tips" are the names by which the base page finds these two
		/// controls.
		/// </summary>
		protected override Dictionary<string, Control> CollectControls()
		{
			return new Dictionary<string, Control>
			{ 
				{"grid",grid},
				{"tips",tipsContainer}
			};
		}

        protected override IController GetController(ControllerContext ctx)
        {
            return base.GetController(ctx);
        }

        private readonly TongGrid grid = new TongGrid() { ID = "grid" };
        readonly PlaceHolder tipsContainer = new PlaceHolder() { ID = "tipsContainer" };

        protected override string ViewName
        {
            get
            {
                return "baseInfoListView";
            }
        }
    }
}
