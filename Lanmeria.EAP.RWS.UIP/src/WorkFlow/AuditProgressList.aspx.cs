/*
 * Shows the audit progress list by giving a grid and a tips placeholder to the TongPage framework,
 * which lays them out through the view named by ViewName. Page_PreLoad adds both controls.
 * Page_LoadComplete queues text replacements from global resources before calling the base.
 * CollectControls returns the same two instances under the keys grid and tips.
 */
using System.Collections.Generic;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using BusinessControl = Lanmeria.EAP.TSystem.Web.UI.Control;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.WorkFlow
{
    using AjaxPro;

    using AjaxNamespaceAttribute = AjaxPro.AjaxNamespaceAttribute;

    /// <summary>
    /// 展示审批进度列表
    /// </summary>
    [AjaxNamespace("AuditProgressList")]
    public class AuditProgressList : TongPage
    {
        /// <summary>
        /// SmartGrid
        /// </summary>
        private readonly TongGrid grid = new TongGrid
        {
            ID = "grid"
        };

        /// <summary>
        /// 文件引导、操作提示容器
        /// </summary>
        private readonly PlaceHolder tipsContainer = new PlaceHolder
        {
            ID = "tipsContainer"
        };

        #region 页面加载顺序
        /// <summary>
        /// 1st-PreLoad
        /// </summary>
        protected override void Page_PreLoad()
        {
            // These are the same instances that CollectControls returns, so the layout and the
            // page share one grid and one placeholder.
            this.AddControls(this.grid);
            this.AddControls(this.tipsContainer);
        }
        /// <summary>
        /// 2nd-LoadComplete
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each ReplaceTextResult pairs a placeholder Id with text read from the named global
            // resource class and key. All four are added before base.Page_LoadComplete runs.
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "Resources.Account.Account1450",
                    Text = GetGlobalResourceObject("Account", "Account1450")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "Resources.Account.NoRevocationSureDel",
                    Text = GetGlobalResourceObject("Account", "NoRevocationSureDel")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "Resources.Common.CommonDelSuccess",
                    Text = GetGlobalResourceObject("Common", "CommonDelSuccess")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "Resources.Account.Account1266",
                    Text = GetGlobalResourceObject("Account", "Account1266")
                });
            base.Page_LoadComplete(context);
        }
        #endregion

        #region 管理页面控件，再次布局

        /// <summary>
        /// The keys, not the control IDs, name the controls here; the tips key maps to the control
        /// whose ID is tipsContainer.
        /// </summary>
        protected override Dictionary<string, BusinessControl> CollectControls()
        {
            return new Dictionary<string, BusinessControl>
            {
                { "grid", this.grid },
                { "tips",this.tipsContainer}
            };
        }
        #endregion

        /// <summary>
        /// Replace默认使用.ctl，方法可覆写
        /// </summary>
        protected override IController GetController(ControllerContext ctx)
        {
            // Adds nothing to the base lookup.
            return base.GetController(ctx);
        }

        /// <summary>
        /// 指定使用的视图， 默认查找位置：
        /// ~/controls/{Controller}/{ViewName}
        /// 默认用户控件后缀名.ctl
        /// </summary>
        protected override string ViewName
        {
            get
            {
                // Fixed view name, so this page always uses the baseInfoListView user control.
                return "baseInfoListView";
            }
        }
    }
}
