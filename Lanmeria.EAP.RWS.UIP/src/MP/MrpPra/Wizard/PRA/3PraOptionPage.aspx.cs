/*
 * Option page of the requirement-calculation wizard: it hosts one full-width div and loads its
 * controller by type name rather than through configuration. GetControllerContext builds a fresh
 * context that points at this page and fills any missing configuration elements with empty ones.
 * GetController ignores that context and loads PraOptionController. Page_Init narrows the
 * suggestion-type drop-down on the first request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Resource;
using Ufida.T.SM.Login.Interface;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Config;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Web.Constants;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls;

using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.BAP.Web.Navigator;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    /// <summary>
    /// 需求计算选项 页面类
    /// </summary>
    public partial class _3PraOptionPage : TongPage
    {
        #region 控件定义
        private readonly HtmlGenericControl divPraOption = new HtmlGenericControl(@"div") { ID = @"divPraOption" };
        #endregion

        #region 设置页面整体布局
        /// <summary>
        /// 页面初始化
        /// </summary>
        protected override void Page_PreLoad()
        {
            // A zero-width border with 5px right padding; this div is the only control the page
            // adds.
            this.divPraOption.AddStyle(@"border: 0px solid gray; width: 100%;padding-right: 5px;");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[]{ divPraOption,});
        }


        /// <summary>
        /// 页面加载完成
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        #region 获取页面的构造器参数
        /// <summary>
        /// 获取"控制器的构造器所需的参数类"对象“
        /// </summary>
        /// <returns>构造器参数对象</returns>
        protected override ControllerContext GetControllerContext()
        {
            // A new context is built on each call, and the null checks below fill whichever
            // configuration elements the constructor leaves unset with empty elements.
            ControllerContext ctx = new ControllerContext();
                        
            ctx.View = this;
            if (ctx.ConfigModule == null) { ctx.ConfigModule = new ModuleElement(); }
            if (ctx.ConfigSubsystem == null) { ctx.ConfigSubsystem = new SubsystemElement(); }
            if (ctx.ConfigController == null) { ctx.ConfigController = new ControllerElement(); }

            return ctx;
        }
        #endregion

        #region 获取页面的Controller
        /// <summary>
        /// 获取页面的控制器。
        /// </summary>        
        /// <returns>页面的控制器。</returns>
        protected override IController GetController(ControllerContext ctx)
        {
            // The ctx argument is not used; the controller comes from the type name alone.
            return Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP.PraOptionController,Ufida.T.MP.UIP_RWS");
        }
        #endregion
        #region 显示界面
        protected void Page_Init(object sender, EventArgs e)
        {
            // The filter is set only on the first request; postbacks skip this step.
            if (!IsPostBack)
            {
                //需求计算方法.设置过滤条件
                RefComboBox dropDown = (RefComboBox)FindControl("SuggestionType");
                // When no control has the ID SuggestionType the filter is skipped; a control of
                // another type would fail the cast above.
                if (dropDown != null)
                    dropDown.DropDownWhere = "MPSuggestionComputeTypeEnumType.id<>'554'";
            }
        }
        #endregion

        protected override Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control>
            {
            { @"divPraOption", divPraOption }
            };
        }
    }
}
